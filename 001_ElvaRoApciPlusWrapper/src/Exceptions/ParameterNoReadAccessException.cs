/*
 * Wraps the library's no-read-access error for a parameter as a wrapper exception with error code
 * 20160, reusing the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20160)]
    public class ParameterNoReadAccessException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterNoReadAccessException innerException;

        internal ParameterNoReadAccessException(Torronix.ApciPlus.Error.ParameterNoReadAccessException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Reads the stored library message, which is non-null once the constructor has run.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
