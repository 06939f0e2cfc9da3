// ElvaRo.Core.ActorModel's ISO 15765 node writer reports a node whose programming was aborted.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Exception thrown when the programming of a node was aborted; the message names the node.
    /// </summary>
    [ErrorCode(30024)]
    [Serializable]
    public class WriteNodeAbortedException : ProdComException
    {
        public WriteNodeAbortedException(string message)
            : base(message)
        {
        }
    }
}
