/*
 * Presents the library's routine control type mismatch as a wrapper exception coded 20110, taking
 * its message from the wrapped exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20110)]
    public class RoutineControlTypeMismatchException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineControlTypeMismatchException innerException;

        /// <summary>
        /// Internal constructor; passing null throws ArgumentNullException, which keeps the Message
        /// getter below from failing.
        /// </summary>
        internal RoutineControlTypeMismatchException(Torronix.ApciPlus.Error.RoutineControlTypeMismatchException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
