/*
 * Wraps the library's parameter export error as a wrapper exception with error code 20032, reusing
 * the library message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20032)]
    public class ParameterExportNotPossible : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterExportNotPossible innerException;

        internal ParameterExportNotPossible(Torronix.ApciPlus.Error.ParameterExportNotPossible innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// The constructor refuses a null library exception, so this reads the library text
        /// directly.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
