/*
 * Wraps the library's NodeNotFoundOnDoipException as a wrapper exception with error code 20137,
 * keeping the library object to supply Message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20137)]
    public class NodeNotFoundOnDoipException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.NodeNotFoundOnDoipException innerException;

        internal NodeNotFoundOnDoipException(Torronix.ApciPlus.Error.NodeNotFoundOnDoipException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Returns the library exception's text, which the constructor has made sure is not null.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
