using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListLamps;

/// <summary>
/// Represents a progress notification message for an adapter-level list lamps operation.
/// </summary>
internal class AdapterListLampsProgressMessage : ProgressMessageBase<IListLampsResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListLampsProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    public AdapterListLampsProgressMessage(IProgress progress)
        : base(progress) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListLampsProgressMessage"/> class with a result.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="result">The actor operation result.</param>
    public AdapterListLampsProgressMessage(IProgress progress, IListLampsResult result)
        : base(progress, result) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListLampsProgressMessage"/> class with an error.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="exception">The exception that occurred.</param>
    public AdapterListLampsProgressMessage(IProgress progress, ExceptionBase exception)
        : base(progress, exception) { }
}
