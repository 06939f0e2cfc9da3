/*
 * Wraps the library's part number validation error as a wrapper exception with error code 20075,
 * taking its message from the library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20075)]
    public class PartNumberValidationException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.PartNumberValidationException innerException;

        internal PartNumberValidationException(Torronix.ApciPlus.Error.PartNumberValidationException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// The constructor rejects null, so this always has a library message to return.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
