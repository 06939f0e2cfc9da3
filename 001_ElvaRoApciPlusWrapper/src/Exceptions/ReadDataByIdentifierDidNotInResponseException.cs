/*
 * Presents the library error for a read-by-identifier response that lacks the requested Did as a
 * wrapper exception with code 20120, keeping the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20120)]
    public class ReadDataByIdentifierDidNotInResponseException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ReadDataByIdentifierDidNotInResponseException innerException;

        /// <summary>
        /// Only this assembly can construct it, and only from a non-null library exception.
        /// </summary>
        internal ReadDataByIdentifierDidNotInResponseException(Torronix.ApciPlus.Error.ReadDataByIdentifierDidNotInResponseException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
