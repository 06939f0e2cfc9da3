using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type ushort; Type is expected to report ValueType.UShort.
/// </summary>
public interface IUShortValue : IScalarValue<ushort>, IEquatable<IUShortValue>
{
}
