/*
 * Wraps a library read-by-identifier failure as a wrapper exception with error code 20134, taking
 * its message from the wrapped library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20134)]
    public class ReadDataByIdentifierException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ReadDataByIdentifierException innerException;

        internal ReadDataByIdentifierException(Torronix.ApciPlus.Error.ReadDataByIdentifierException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Safe to read because the only constructor refuses a null library exception.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
