/*
 * Carries a library not-executed error as a wrapper exception with error code 20039, and passes
 * through the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20039)]
    public class NotExecutedException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.NotExecutedException innerException;

        /// <summary>
        /// Only code in this assembly can create it, and only from a non-null library exception.
        /// </summary>
        internal NotExecutedException(Torronix.ApciPlus.Error.NotExecutedException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
