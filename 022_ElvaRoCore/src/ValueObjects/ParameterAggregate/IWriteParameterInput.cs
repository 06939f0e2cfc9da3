using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

/// <summary>
/// Maps each parameter id to the value to write. Dictionary keys cannot repeat a parameter.
/// </summary>
public interface IWriteParameterInput : IEquatable<IWriteParameterInput>
{
    /// <summary>
    /// Gets the filter for parameters to write.
    /// </summary>
    public IReadOnlyDictionary<IParameterId, IValue> ParameterFilters { get; }
    public INodeId NodeId { get; }
}
