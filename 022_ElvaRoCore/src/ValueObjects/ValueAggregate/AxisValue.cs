/*
 * Axis-typed value that holds an ordered list of nested values, with Type fixed to Axis.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class AxisValue : ValueObjectBase<AxisValue, IAxisValue, IValue>, IAxisValue
{
    public IReadOnlyList<IValue> ValueList { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Axis;
}
