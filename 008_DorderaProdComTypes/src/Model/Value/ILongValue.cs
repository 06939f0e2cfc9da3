using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type long; Type is expected to report ValueType.Long.
/// </summary>
public interface ILongValue : IScalarValue<long>, IEquatable<ILongValue>
{
}
