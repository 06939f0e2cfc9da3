/*
 * Request to apply a control action to one parameter of one node, with an optional value. NodeId
 * and ParameterId stay null until they are assigned.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class ControlParameterInput : ValueObjectBase<ControlParameterInput, IControlParameterInput>, IControlParameterInput
{
    public INodeId NodeId { get; set; } = default!;

    public IParameterId ParameterId { get; set; } = default!;

    public ControlAction ControlAction { get; set; } = default!;

    public IValue? Value { get; set; }
}
