// Thrown by the facade when a request leaves out a value it must give.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30085)]
    [Serializable]
    public class IncompleteRequestException : ProdComException
    {
        public IncompleteRequestException(string message)
            : base(message)
        {
        }
    }
}
