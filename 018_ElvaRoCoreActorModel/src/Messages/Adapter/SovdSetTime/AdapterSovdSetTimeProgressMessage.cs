using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetTime;

/// <summary>
/// Represents a progress update emitted during an adapter SOVD set-time operation.
/// </summary>
internal class AdapterSovdSetTimeProgressMessage : ProgressMessageBase<ISetTimeResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdSetTimeProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    public AdapterSovdSetTimeProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdSetTimeProgressMessage"/> class with an operation result.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="result">The operation result associated with the progress update.</param>
    public AdapterSovdSetTimeProgressMessage(IProgress progress, ISetTimeResult result)
        : base(progress, result)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdSetTimeProgressMessage"/> class with an exception.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="exception">The exception raised by the actor operation.</param>
    public AdapterSovdSetTimeProgressMessage(IProgress progress, ExceptionBase exception)
        : base(progress, exception)
    {
    }
}
