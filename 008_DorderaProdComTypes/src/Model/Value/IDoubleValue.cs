using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type double; Type is expected to report ValueType.Double.
/// </summary>
public interface IDoubleValue : IScalarValue<double>, IEquatable<IDoubleValue>
{
}
