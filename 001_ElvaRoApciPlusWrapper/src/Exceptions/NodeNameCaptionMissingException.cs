/*
 * Presents the library's missing node-name caption error as a wrapper exception with error code
 * 20133, taking its message from the wrapped exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20133)]
    public class NodeNameCaptionMissingException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.NodeNameCaptionMissingException innerException;

        /// <summary>
        /// A null library exception raises ArgumentNullException, so Message below can read
        /// innerException without checking.
        /// </summary>
        internal NodeNameCaptionMissingException(Torronix.ApciPlus.Error.NodeNameCaptionMissingException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
