/*
 * Carries a library module validation error as a wrapper exception with error code 20053, and
 * takes its text from the wrapped library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20053)]
    public class ModuleValidationException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ModuleValidationException innerException;

        internal ModuleValidationException(Torronix.ApciPlus.Error.ModuleValidationException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// The constructor refuses a null inner exception, so this reads the library message
        /// directly.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
