/*
 * Ushort scalar value with Type fixed to UShort, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class UShortValue : ScalarValueBase<ushort>, IUShortValue, IEquatable<UShortValue>
{
    public override ValueType Type { get; } = ValueType.UShort;

    public bool Equals(IUShortValue? other) => base.Equals(other);

    public bool Equals(UShortValue? other) => base.Equals(other);
}
