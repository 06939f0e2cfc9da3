using System;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when a request names a node that the bus has not listed (it is not in the bus's
    ///     node cache).
    /// </summary>
    [ErrorCode(30009)]
    [Serializable]
    public class NodeNotFoundInCacheException : ProdComException
    {
        /// <param name="nodeId">The node id that was not found, if the request named one.</param>
        public NodeNotFoundInCacheException(INodeId? nodeId = null)
        {
            NodeId = nodeId;
        }

        /// <summary>
        ///     Gets the node id that was not found.
        /// </summary>
        public INodeId? NodeId { get; }
    }
}
