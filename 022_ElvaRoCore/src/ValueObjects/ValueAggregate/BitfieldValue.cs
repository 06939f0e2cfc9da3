/*
 * Bitfield value that maps each named field to an integer, with Type fixed to Bitfield.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class BitfieldValue : ValueObjectBase<BitfieldValue, IBitfieldValue, IValue>, IBitfieldValue
{
    public IReadOnlyDictionary<string, int> ValueMap { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Bitfield;
}
