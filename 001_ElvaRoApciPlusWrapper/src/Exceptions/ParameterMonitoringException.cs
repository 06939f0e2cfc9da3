/*
 * Presents the library's parameter monitoring error as a wrapper exception coded 20095, taking its
 * text from the wrapped library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20095)]
    public class ParameterMonitoringException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterMonitoringException innerException;

        /// <summary>
        /// Only this assembly can construct it, and a null library exception throws
        /// ArgumentNullException.
        /// </summary>
        internal ParameterMonitoringException(Torronix.ApciPlus.Error.ParameterMonitoringException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
