/*
 * Turns the library's monitor no-response error into a wrapper exception tagged 20038, and keeps
 * the library exception to supply the message text.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20038)]
    public class NoResponseFromMonitorException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Tea2.Tasks.NoResponseFromMonitorException innerException;

        internal NoResponseFromMonitorException(Torronix.ApciPlus.Tea2.Tasks.NoResponseFromMonitorException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// The text comes from the stored library exception rather than from the base class.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
