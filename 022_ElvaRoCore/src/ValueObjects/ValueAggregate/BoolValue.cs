/*
 * Boolean value that is false by default, with Type fixed to Bool.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class BoolValue : ValueObjectBase<BoolValue, IBoolValue, IValue>, IBoolValue
{
    public bool Value { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Bool;
}
