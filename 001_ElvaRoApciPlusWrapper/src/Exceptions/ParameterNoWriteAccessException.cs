/*
 * Carries a library no-write-access error for a parameter as a wrapper exception tagged 20063,
 * with the library text as its message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20063)]
    public class ParameterNoWriteAccessException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterNoWriteAccessException innerException;

        /// <summary>
        /// Internal constructor that rejects null, so Message below needs no null check.
        /// </summary>
        internal ParameterNoWriteAccessException(Torronix.ApciPlus.Error.ParameterNoWriteAccessException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
