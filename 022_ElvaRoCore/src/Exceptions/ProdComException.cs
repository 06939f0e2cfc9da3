using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Base of the application's exceptions; also used as is for an error that has no more
    ///     specific exception.
    /// </summary>
    [ErrorCode(30000)]
    [Serializable]
    public class ProdComException : ExceptionBase
    {
        public ProdComException()
        {
        }

        public ProdComException(string message)
            : base(message)
        {
        }

        public ProdComException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ProdComException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
