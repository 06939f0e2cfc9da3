using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type ulong; Type is expected to report ValueType.ULong.
/// </summary>
public interface IULongValue : IScalarValue<ulong>, IEquatable<IULongValue>
{
}
