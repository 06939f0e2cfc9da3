/*
 * Float scalar value with Type fixed to Float, and both typed Equals overloads pass straight to
 * base.Equals.
 */
namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class FloatValue : ScalarValueBase<float>, IFloatValue, IEquatable<FloatValue>
{
    public override ValueType Type { get; } = ValueType.Float;

    public bool Equals(IFloatValue? other) => base.Equals(other);

    public bool Equals(FloatValue? other) => base.Equals(other);
}
