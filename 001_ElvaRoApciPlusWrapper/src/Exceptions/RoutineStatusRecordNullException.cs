/*
 * Carries the library's null routine status record error as a wrapper exception with error code
 * 20159, reusing the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20159)]
    public class RoutineStatusRecordNullException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineStatusRecordNullException innerException;

        /// <summary>
        /// Internal, so only this assembly builds it; a null library exception throws
        /// ArgumentNullException before it is stored.
        /// </summary>
        internal RoutineStatusRecordNullException(Torronix.ApciPlus.Error.RoutineStatusRecordNullException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
