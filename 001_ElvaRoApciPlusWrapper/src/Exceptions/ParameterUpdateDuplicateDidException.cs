/*
 * Carries the library's duplicate-Did error from a parameter update as a wrapper exception tagged
 * 20085, with the text taken from the library object.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20085)]
    public class ParameterUpdateDuplicateDidException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterUpdateDuplicateDidException innerException;

        internal ParameterUpdateDuplicateDidException(Torronix.ApciPlus.Error.ParameterUpdateDuplicateDidException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Reads the library message directly, since the constructor refuses a null library
        /// exception.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
