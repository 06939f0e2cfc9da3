/*
 * Wraps the library's Nrc78TimeoutException as a wrapper exception tagged 20066, reusing the
 * library message as its own.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20066)]
    public class Nrc78TimeoutException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.Nrc78TimeoutException innerException;

        internal Nrc78TimeoutException(Torronix.ApciPlus.Error.Nrc78TimeoutException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Reads the wrapped exception's message, which is set whenever the constructor has
        /// returned.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
