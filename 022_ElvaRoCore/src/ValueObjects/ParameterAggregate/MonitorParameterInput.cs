/*
 * Request to monitor several parameter identifiers on one node. ParameterIds and NodeId stay null
 * until they are assigned.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class MonitorParameterInput : ValueObjectBase<MonitorParameterInput, IMonitorParameterInput>, IMonitorParameterInput
{
    public IReadOnlyList<IParameterId> ParameterIds { get; set; } = default!;

    public INodeId NodeId { get; set; } = default!;
}
