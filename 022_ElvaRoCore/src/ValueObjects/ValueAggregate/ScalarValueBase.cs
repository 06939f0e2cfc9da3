/*
 * Base for scalar values that pairs a struct value with a unit string, while each subclass
 * supplies its own fixed Type. Unit stays null until it is assigned.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public abstract class ScalarValueBase<TValue> : ValueObjectBase<ScalarValueBase<TValue>, IScalarValue<TValue>, IValue>, IScalarValue<TValue>
    where TValue : struct, IComparable, IComparable<TValue>, IEquatable<TValue>, IFormattable
{
    public TValue Value { get; set; } = default!;

    public string Unit { get; set; } = default!;

    public abstract ValueType Type { get; }
}
