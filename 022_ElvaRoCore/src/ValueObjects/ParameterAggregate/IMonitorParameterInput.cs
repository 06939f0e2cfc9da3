using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public interface IMonitorParameterInput : IEquatable<IMonitorParameterInput>
{
    /// <summary>
    /// Gets the filter for properties that the parameter shall be read according to.
    /// An empty filter will return the default set of properties.
    /// </summary>
    public IReadOnlyList<IParameterId> ParameterIds { get; }
    /// <summary>
    /// Target node; ParameterIds selects what to monitor on it.
    /// </summary>
    public INodeId NodeId { get; }
}
