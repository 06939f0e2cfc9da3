/*
 * Double scalar value with Type fixed to Double, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class DoubleValue : ScalarValueBase<double>, IDoubleValue, IEquatable<DoubleValue>
{
    public override ValueType Type { get; } = ValueType.Double;

    public bool Equals(IDoubleValue? other) => base.Equals(other);

    public bool Equals(DoubleValue? other) => base.Equals(other);
}
