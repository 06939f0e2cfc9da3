using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when the product could not be identified.
    /// </summary>
    [ErrorCode(30008)]
    [Serializable]
    public class IdentifyProductException : ProdComException
    {
        public IdentifyProductException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
