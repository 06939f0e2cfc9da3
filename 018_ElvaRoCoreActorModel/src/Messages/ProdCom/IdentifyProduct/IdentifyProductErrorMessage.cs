using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

/// <summary>
///     Represents the async error message that is sent to the parent actor when the identify product operation fails with an exception.
/// </summary>
internal class IdentifyProductErrorMessage : MessageBase
{
    /// <summary>
    ///     The error context for the exception (i.e. the progress of the action)
    /// </summary>
    public IProgress Progress { get; }

    /// <summary>
    ///     The exception that occurred during the operation.
    /// </summary>
    public IdentifyProductException Exception { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="IdentifyProductErrorMessage" /> class with the specified exception message and the action's progress.
    /// </summary>
    /// <param name="exception">The exception that occurred during the operation.</param>
    /// <param name="progress">The progress of the action.</param>
    public IdentifyProductErrorMessage(IdentifyProductException exception, IProgress progress)
    {
        // Neither argument is checked, so a null exception or progress is carried to the parent
        // actor unchanged; progress keeps the failing action's context for the error.
        Exception = exception;
        Progress = progress;
    }
}
