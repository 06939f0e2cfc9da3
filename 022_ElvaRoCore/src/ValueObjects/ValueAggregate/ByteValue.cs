/*
 * Byte scalar value with Type fixed to Byte, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class ByteValue : ScalarValueBase<byte>, IByteValue, IEquatable<ByteValue>
{
    public override ValueType Type { get; } = ValueType.Byte;

    public bool Equals(IByteValue? other) => base.Equals(other);

    public bool Equals(ByteValue? other) => base.Equals(other);
}
