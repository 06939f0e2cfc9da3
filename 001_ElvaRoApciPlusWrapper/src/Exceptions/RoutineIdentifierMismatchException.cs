/*
 * Carries the library's routine identifier mismatch error as a wrapper exception tagged 20132,
 * reusing the library text as its message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20132)]
    public class RoutineIdentifierMismatchException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineIdentifierMismatchException innerException;

        /// <summary>
        /// Only this assembly can create it, and only from a non-null library exception.
        /// </summary>
        internal RoutineIdentifierMismatchException(Torronix.ApciPlus.Error.RoutineIdentifierMismatchException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
