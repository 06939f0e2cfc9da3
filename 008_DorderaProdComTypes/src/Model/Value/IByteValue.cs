using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type byte; Type is expected to report ValueType.Byte.
/// </summary>
public interface IByteValue : IScalarValue<byte>, IEquatable<IByteValue>
{
}
