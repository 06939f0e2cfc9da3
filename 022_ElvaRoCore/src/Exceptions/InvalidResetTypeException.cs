// ElvaRo.Infrastructure's SOVD mapping throws it for a node reset type that the SOVD API has no reset for.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30090)]
    [Serializable]
    public class InvalidResetTypeException : ProdComException
    {
        public InvalidResetTypeException(string message)
            : base(message)
        {
        }
    }
}
