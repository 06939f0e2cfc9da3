using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type short; Type is expected to report ValueType.Short.
/// </summary>
public interface IShortValue : IScalarValue<short>, IEquatable<IShortValue>
{
}
