/*
 * Wraps a library routine control error as a wrapper exception with error code 20055, reusing the
 * library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20055)]
    public class RoutineControlException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineControlException innerException;

        internal RoutineControlException(Torronix.ApciPlus.Error.RoutineControlException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Reads the library text, which the constructor has ensured is backed by a non-null
        /// exception.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
