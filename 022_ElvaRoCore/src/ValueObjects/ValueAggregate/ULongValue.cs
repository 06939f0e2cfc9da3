/*
 * Ulong scalar value with Type fixed to ULong, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class ULongValue : ScalarValueBase<ulong>, IULongValue, IEquatable<ULongValue>
{
    public override ValueType Type { get; } = ValueType.ULong;

    public bool Equals(IULongValue? other) => base.Equals(other);

    public bool Equals(ULongValue? other) => base.Equals(other);
}
