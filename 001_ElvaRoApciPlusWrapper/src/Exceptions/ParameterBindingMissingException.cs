/*
 * Wraps a library binding-missing error under code 20088, or stands alone with a caller's message
 * when there is no library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20088)]
    public class ParameterBindingMissingException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterBindingMissingException innerException;

        /// <summary>
        /// This overload leaves innerException null, so Message falls back to the text given here.
        /// </summary>
        public ParameterBindingMissingException(string message) : base(message)
        {
        }

        internal ParameterBindingMissingException(Torronix.ApciPlus.Error.ParameterBindingMissingException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Prefers the library text when a library exception was wrapped, otherwise returns the
        /// message passed to the string constructor.
        /// </summary>
        public override string Message => innerException != null ? innerException.Message : base.Message;
    }
}
