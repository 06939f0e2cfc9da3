/*
 * Raw byte array value with Type fixed to Blob, whose bytes stay null until they are assigned.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class BlobValue : ValueObjectBase<BlobValue, IBlobValue, IValue>, IBlobValue
{
    public byte[] Value { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Blob;
}
