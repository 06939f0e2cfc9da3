/*
 * Carries the library's file transfer request error as a wrapper exception tagged 20082, with the
 * library text passed through as Message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20082)]
    public class RequestFileTransferException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RequestFileTransferException innerException;

        /// <summary>
        /// Internal, and throws ArgumentNullException for null, so innerException is set after
        /// construction.
        /// </summary>
        internal RequestFileTransferException(Torronix.ApciPlus.Error.RequestFileTransferException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
