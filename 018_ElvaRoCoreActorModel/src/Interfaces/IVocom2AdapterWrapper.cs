using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// A Vocom2 adapter of the core paired with its adapter in the wrapper; it serves as both.
/// </summary>
internal interface IVocom2AdapterWrapper : IWrapper<IVocom2Adapter, IVocom2V3>, IVocom2Adapter, IVocom2V3
{
}
