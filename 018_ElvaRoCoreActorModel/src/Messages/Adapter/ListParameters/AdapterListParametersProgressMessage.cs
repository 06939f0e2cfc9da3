using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;

/// <summary>
/// Represents a progress notification message for an adapter-level list parameters operation.
/// </summary>
internal class AdapterListParametersProgressMessage : ProgressMessageBase<IListParametersResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListParametersProgressMessage"/> class.
    /// </summary>
    /// <param name="progressAggregate">The progress aggregate state.</param>
    public AdapterListParametersProgressMessage(IProgress progressAggregate)
        : base(progressAggregate) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListParametersProgressMessage"/> class with a value.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="value">The retrieved list parameters result.</param>
    public AdapterListParametersProgressMessage(IProgress progress, IListParametersResult value)
        : base(progress, value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListParametersProgressMessage"/> class with an error.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="error">The exception that occurred.</param>
    public AdapterListParametersProgressMessage(IProgress progress, ExceptionBase error)
        : base(progress, error) { }
}
