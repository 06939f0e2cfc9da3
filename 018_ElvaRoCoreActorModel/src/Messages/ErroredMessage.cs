/*
 * Message that reports a failure; it carries the required exception and an optional progress
 * object.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal class ErroredMessage : MessageBase
    {
        public ErroredMessage(ExceptionBase exception, IProgress progress)
        {
            // Only the exception is mandatory. Progress may be null, and ToString prints it as
            // empty in that case.
            ArgumentNullException.ThrowIfNull(exception);
            this.Exception = exception;
            this.Progress = progress;
        }

        public ExceptionBase Exception { get; }
        public IProgress Progress { get; }

        public override string ToString()
        {
            // Prints the exception's type rather than its message text.
            return $"ErroredMessage: Exception='{Exception?.GetType()}', Progress='{Progress?.ToString()}'";
        }
    }
}
