/*
 * Wraps the library's no-patch-package error as a wrapper exception with error code 20074, passing
 * its message through unchanged.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20074)]
    public class NoPatchPackageException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Tea2.NoPatchPackageException innerException;

        /// <summary>
        /// Internal, so only this assembly builds it from a library exception; a null argument
        /// throws ArgumentNullException.
        /// </summary>
        internal NoPatchPackageException(Torronix.ApciPlus.Tea2.NoPatchPackageException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
