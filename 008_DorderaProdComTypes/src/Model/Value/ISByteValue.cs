using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type sbyte; Type is expected to report ValueType.SByte.
/// </summary>
public interface ISByteValue : IScalarValue<sbyte>, IEquatable<ISByteValue>
{
}
