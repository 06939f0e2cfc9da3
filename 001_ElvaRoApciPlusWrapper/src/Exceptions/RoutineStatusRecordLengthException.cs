/*
 * Wraps the library's routine status record length error as a wrapper exception tagged 20054, with
 * the library text as its Message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20054)]
    public class RoutineStatusRecordLengthException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineStatusRecordLengthException innerException;

        internal RoutineStatusRecordLengthException(Torronix.ApciPlus.Error.RoutineStatusRecordLengthException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Returns the library message; innerException is set whenever construction succeeds.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
