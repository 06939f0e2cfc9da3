using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when a parameter could not be written.
    /// </summary>
    [ErrorCode(30006)]
    [Serializable]
    public class NotAbleToWriteParameterException : ProdComException
    {
        /// <summary>
        /// Both constructors only forward to ProdComException. The ErrorCode attribute fixes the
        /// code for every instance.
        /// </summary>
        public NotAbleToWriteParameterException(string message)
            : base(message)
        {
        }

        public NotAbleToWriteParameterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
