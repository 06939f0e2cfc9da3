using CoreGenericRp1210Adapter = ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter;
using ApciGenericRp1210Adapter = ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// A generic RP1210 adapter of the core paired with its adapter in the wrapper; it serves as both.
/// </summary>
internal interface IGenericRp1210AdapterWrapper : IWrapper<CoreGenericRp1210Adapter, ApciGenericRp1210Adapter>, CoreGenericRp1210Adapter, ApciGenericRp1210Adapter
{
}
