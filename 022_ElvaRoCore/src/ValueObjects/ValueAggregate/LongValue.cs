/*
 * Long scalar value with Type fixed to Long, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class LongValue : ScalarValueBase<long>, ILongValue, IEquatable<LongValue>
{
    public override ValueType Type { get; } = ValueType.Long;

    public bool Equals(ILongValue? other) => base.Equals(other);

    public bool Equals(LongValue? other) => base.Equals(other);
}
