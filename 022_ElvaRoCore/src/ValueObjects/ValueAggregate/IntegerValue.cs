/*
 * Int scalar value with Type fixed to Integer, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class IntegerValue : ScalarValueBase<int>, IIntegerValue, IEquatable<IntegerValue>
{
    public override ValueType Type { get; } = ValueType.Integer;

    public bool Equals(IIntegerValue? other) => base.Equals(other);

    public bool Equals(IntegerValue? other) => base.Equals(other);
}
