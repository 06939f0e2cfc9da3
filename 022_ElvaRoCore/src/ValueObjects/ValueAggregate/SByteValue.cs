/*
 * Sbyte scalar value with Type fixed to SByte, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class SByteValue : ScalarValueBase<sbyte>, ISByteValue, IEquatable<SByteValue>
{
    public override ValueType Type { get; } = ValueType.SByte;

    public bool Equals(ISByteValue? other) => base.Equals(other);

    public bool Equals(SByteValue? other) => base.Equals(other);
}
