/*
 * Enumeration value stored as a long, with Type fixed to Enum.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class EnumValue : ValueObjectBase<EnumValue, IEnumValue, IValue>, IEnumValue
{
    public long Value { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Enum;
}
