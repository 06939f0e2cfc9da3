/*
 * Short scalar value with Type fixed to Short, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class ShortValue : ScalarValueBase<short>, IShortValue, IEquatable<ShortValue>
{
    public override ValueType Type { get; } = ValueType.Short;

    public bool Equals(IShortValue? other) => base.Equals(other);

    public bool Equals(ShortValue? other) => base.Equals(other);
}
