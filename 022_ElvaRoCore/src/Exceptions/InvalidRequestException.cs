// Thrown by the facade (and the identify-product actor) when a request carries inputs that cannot be served.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30084)]
    [Serializable]
    public class InvalidRequestException : ProdComException
    {
        public InvalidRequestException(string message)
            : base(message)
        {
        }
    }
}
