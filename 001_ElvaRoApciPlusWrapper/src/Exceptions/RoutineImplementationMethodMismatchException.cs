/*
 * Wraps the library's routine implementation method mismatch as a wrapper exception with error
 * code 20077, taking its message from the library exception.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20077)]
    public class RoutineImplementationMethodMismatchException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineImplementationMethodMismatchException innerException;

        internal RoutineImplementationMethodMismatchException(Torronix.ApciPlus.Error.RoutineImplementationMethodMismatchException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Reads the wrapped library message, which the constructor guarantees is available.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
