/*
 * Wraps the library's invalid routine execution status error as a wrapper exception with error
 * code 20057, passing through the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20057)]
    public class RoutineExecutionStatusInvalidException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineExecutionStatusInvalidException innerException;

        internal RoutineExecutionStatusInvalidException(Torronix.ApciPlus.Error.RoutineExecutionStatusInvalidException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Returns the stored library message; the constructor does not allow innerException to be
        /// null.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
