/*
 * Wraps the library's parameter data source error as a wrapper exception with error code 20113,
 * taking its message from the library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20113)]
    public class ParameterDataSourceException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterDataSourceException innerException;

        /// <summary>
        /// Internal constructor; a null library exception throws ArgumentNullException, so Message
        /// can read it without a check.
        /// </summary>
        internal ParameterDataSourceException(Torronix.ApciPlus.Error.ParameterDataSourceException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
