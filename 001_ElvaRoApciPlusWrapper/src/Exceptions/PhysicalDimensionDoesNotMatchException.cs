/*
 * Carries the library's physical dimension mismatch error as a wrapper exception with error code
 * 20043, and passes through the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20043)]
    public class PhysicalDimensionDoesNotMatchException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.PhysicalDimensionDoesNotMatchException innerException;

        /// <summary>
        /// Internal constructor; a null library exception throws ArgumentNullException, so Message
        /// can dereference innerException without a check.
        /// </summary>
        internal PhysicalDimensionDoesNotMatchException(Torronix.ApciPlus.Error.PhysicalDimensionDoesNotMatchException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
