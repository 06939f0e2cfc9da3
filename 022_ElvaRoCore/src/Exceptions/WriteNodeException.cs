// ElvaRo.Core.ActorModel's ISO 15765 node writer reports several programming errors as one.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Exception thrown when programming (writing) a node ends with errors.
    /// </summary>
    [ErrorCode(30023)]
    [Serializable]
    public class WriteNodeException : ProdComException
    {
        public WriteNodeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
