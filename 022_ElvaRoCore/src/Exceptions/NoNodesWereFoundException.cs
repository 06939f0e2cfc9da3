using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when listing nodes found none.
    /// </summary>
    [ErrorCode(30011)]
    [Serializable]
    public class NoNodesWereFoundException : ProdComException
    {
        public NoNodesWereFoundException()
        {
        }

        /// <param name="message">Message.</param>
        public NoNodesWereFoundException(string message)
            : base(message)
        {
        }
    }
}
