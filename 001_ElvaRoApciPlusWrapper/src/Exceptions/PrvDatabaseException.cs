/*
 * Wraps the library's PrvDatabaseException as a wrapper exception tagged 20072, reusing its
 * message text.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20072)]
    public class PrvDatabaseException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.PrvDatabaseException innerException;

        internal PrvDatabaseException(Torronix.ApciPlus.Error.PrvDatabaseException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Returns the stored library message, which the constructor guarantees is present.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
