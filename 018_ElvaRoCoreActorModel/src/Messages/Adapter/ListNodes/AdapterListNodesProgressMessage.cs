using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;

/// <summary>
/// Represents a progress notification message for an adapter-level list nodes operation.
/// </summary>
internal class AdapterListNodesProgressMessage : ProgressMessageBase<IListNodesResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListNodesProgressMessage"/> class.
    /// </summary>
    /// <param name="progressAggregate">The progress aggregate state.</param>
    public AdapterListNodesProgressMessage(IProgress progressAggregate)
        : base(progressAggregate) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListNodesProgressMessage"/> class with a value.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="value">The retrieved list nodes result.</param>
    public AdapterListNodesProgressMessage(IProgress progress, IListNodesResult value)
        : base(progress, value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListNodesProgressMessage"/> class with an error.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">The exception that occurred.</param>
    public AdapterListNodesProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error) { }
}
