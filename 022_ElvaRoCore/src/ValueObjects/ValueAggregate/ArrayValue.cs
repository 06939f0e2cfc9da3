/*
 * Array-typed value that holds an ordered list of nested values, with Type fixed to Array.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class ArrayValue : ValueObjectBase<ArrayValue, IArrayValue, IValue>, IArrayValue
{
    public IReadOnlyList<IValue> ValueList { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Array;
}
