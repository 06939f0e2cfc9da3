using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type uint; Type is expected to report ValueType.UInteger.
/// </summary>
public interface IUIntegerValue : IScalarValue<uint>, IEquatable<IUIntegerValue>
{
}
