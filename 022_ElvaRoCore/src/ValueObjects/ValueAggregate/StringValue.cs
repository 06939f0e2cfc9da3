/*
 * Text value paired with the Encoding it uses, with Type fixed to String. Encoding and Value stay
 * null until they are assigned.
 */
using System.Text;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class StringValue : ValueObjectBase<StringValue, IStringValue, IValue>, IStringValue
{
    public Encoding Encoding { get; set; } = default!;

    public string Value { get; set; } = default!;

    public ValueType Type { get; } = ValueType.String;
}
