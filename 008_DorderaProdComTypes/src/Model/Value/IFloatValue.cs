using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type float; Type is expected to report ValueType.Float.
/// </summary>
public interface IFloatValue : IScalarValue<float>, IEquatable<IFloatValue>
{
}
