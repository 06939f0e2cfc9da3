using System;

namespace Dordera.ProdCom.Types.Model.Value;

/// <summary>
/// Scalar value of type int; Type is expected to report ValueType.Integer.
/// </summary>
public interface IIntegerValue : IScalarValue<int>, IEquatable<IIntegerValue>
{
}
