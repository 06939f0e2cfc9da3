/*
 * Wraps the library's duplicate-address error from a parameter update as a wrapper exception with
 * error code 20061, reusing the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20061)]
    public class ParameterUpdateDuplicateAddressException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterUpdateDuplicateAddressException innerException;

        /// <summary>
        /// Internal, so only this assembly builds it; a null library exception throws
        /// ArgumentNullException, which keeps Message safe to read.
        /// </summary>
        internal ParameterUpdateDuplicateAddressException(Torronix.ApciPlus.Error.ParameterUpdateDuplicateAddressException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
