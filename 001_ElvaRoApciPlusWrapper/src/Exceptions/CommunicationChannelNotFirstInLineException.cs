/*
 * Wraps the library's CommunicationChannelNotFirstInLineException under error code 20058. Unlike
 * its siblings, it uses a block-scoped namespace and an underscore-prefixed field, but it follows
 * the same pattern: the constructor stores the instance and Message reads through to it.
 */
using ElvaRo.SharedKernel.Exceptions;
using System;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20058)]
    public class CommunicationChannelNotFirstInLineException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.CommunicationChannelNotFirstInLineException _innerException;

        internal CommunicationChannelNotFirstInLineException(Torronix.ApciPlus.Error.CommunicationChannelNotFirstInLineException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            _innerException = innerException;
        }
        
        public override string Message => _innerException.Message;
    }
}
