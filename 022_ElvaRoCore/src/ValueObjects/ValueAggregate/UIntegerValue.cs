/*
 * Uint scalar value with Type fixed to UInteger, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class UIntegerValue : ScalarValueBase<uint>, IUIntegerValue, IEquatable<UIntegerValue>
{
    public override ValueType Type { get; } = ValueType.UInteger;

    public bool Equals(IUIntegerValue? other) => base.Equals(other);

    public bool Equals(UIntegerValue? other) => base.Equals(other);
}
