/*
 * Struct value that maps each field name to a nested value, with Type fixed to Struct.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class StructValue : ValueObjectBase<StructValue, IStructValue, IValue>, IStructValue
{
    public IReadOnlyDictionary<string, IValue> ValueMap { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Struct;
}
