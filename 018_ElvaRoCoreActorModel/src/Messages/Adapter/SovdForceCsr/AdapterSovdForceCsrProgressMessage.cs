using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdForceCsr;

/// <summary>
/// Represents a progress update emitted during an adapter SOVD CSR forcing operation.
/// </summary>
internal class AdapterSovdForceCsrProgressMessage : ProgressMessageBase<IForceCsrResult>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdForceCsrProgressMessage"/> class.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    public AdapterSovdForceCsrProgressMessage(IProgress progress)
        : base(progress)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdForceCsrProgressMessage"/> class with an operation result.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="result">The operation result associated with the progress update.</param>
    public AdapterSovdForceCsrProgressMessage(IProgress progress, IForceCsrResult result)
        : base(progress, result)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterSovdForceCsrProgressMessage"/> class with an exception.
    /// </summary>
    /// <param name="progress">The current progress state.</param>
    /// <param name="exception">The exception raised by the actor operation.</param>
    public AdapterSovdForceCsrProgressMessage(IProgress progress, ExceptionBase exception)
        : base(progress, exception)
    {
    }
}
