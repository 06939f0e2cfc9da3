/*
 * Presents a library routine result error as a wrapper exception with code 20108, and passes
 * through the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20108)]
    public class RoutineResultException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.RoutineResultException innerException;

        /// <summary>
        /// Internal constructor; a null argument throws ArgumentNullException, so Message needs no
        /// null check.
        /// </summary>
        internal RoutineResultException(Torronix.ApciPlus.Error.RoutineResultException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
