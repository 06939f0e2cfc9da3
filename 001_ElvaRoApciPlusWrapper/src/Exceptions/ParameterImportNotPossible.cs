/*
 * Wraps the library's parameter import error as a wrapper exception with error code 20060, passing
 * its message through.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20060)]
    public class ParameterImportNotPossible : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterImportNotPossible innerException;

        internal ParameterImportNotPossible(Torronix.ApciPlus.Error.ParameterImportNotPossible innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Returns the wrapped library message, which the constructor ensures exists.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
