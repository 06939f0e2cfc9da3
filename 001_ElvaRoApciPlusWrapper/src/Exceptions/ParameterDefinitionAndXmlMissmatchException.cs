/*
 * Presents the library's parameter definition and XML mismatch error as a wrapper exception coded
 * 20035, with the library text as its Message.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20035)]
    public class ParameterDefinitionAndXmlMissmatchException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterDefinitionAndXmlMissmatchException innerException;

        internal ParameterDefinitionAndXmlMissmatchException(Torronix.ApciPlus.Error.ParameterDefinitionAndXmlMissmatchException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        /// <summary>
        /// Safe to dereference because the only constructor rejects a null library exception.
        /// </summary>
        public override string Message => innerException.Message;
    }
}
