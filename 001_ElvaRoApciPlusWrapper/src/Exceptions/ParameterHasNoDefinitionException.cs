/*
 * Carries a library parameter-has-no-definition error as a wrapper exception tagged 20141, with
 * the message taken from the library object.
 */
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20141)]
    public class ParameterHasNoDefinitionException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterHasNoDefinitionException innerException;

        /// <summary>
        /// Internal, and throws ArgumentNullException for a null argument, so Message can rely on
        /// innerException being set.
        /// </summary>
        internal ParameterHasNoDefinitionException(Torronix.ApciPlus.Error.ParameterHasNoDefinitionException innerException) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            this.innerException = innerException;
        }

        public override string Message => innerException.Message;
    }
}
