using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

/// <summary>
/// Holds all parameters of a list in a node
/// </summary>
public interface IListParameterOutput
{
    /// <summary>
    /// Value is null when reading failed; the exception below then describes why.
    /// </summary>
    public IValue? Value { get; }

    public INodeId NodeId { get; }

    /// <summary>
    /// Gets the sub exceptions.
    /// </summary>
    public ExceptionBase? ProdComException { get; }
}
