/*
 * Request to apply a control action to one parameter on one node, together with a value.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public interface IControlParameterInput : IEquatable<IControlParameterInput>
{
    public INodeId NodeId { get; }
    public IParameterId ParameterId { get; }
    public ControlAction ControlAction { get; }
    public IValue Value { get; }
}
