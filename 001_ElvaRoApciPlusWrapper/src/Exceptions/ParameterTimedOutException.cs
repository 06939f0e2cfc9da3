/*
 * Stand-alone timeout error that stores no library exception. It can be built from a message, a
 * cause, or both, and Message comes from the base class.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    /// <summary>
    /// Error code 20169; also built by ParameterException for parameter write timeouts.
    /// </summary>
    [Serializable]
    [ErrorCode(20169)]
    public class ParameterTimedOutException : ApciPlusWrapperException
    {
        public ParameterTimedOutException(string message) : base(message)
        {
        }

        public ParameterTimedOutException(Exception innerException) : base(innerException)
        {
        }

        /// <summary>
        /// This is the overload ParameterException calls, passing the APCI exception's message
        /// together with the exception itself.
        /// </summary>
        public ParameterTimedOutException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
