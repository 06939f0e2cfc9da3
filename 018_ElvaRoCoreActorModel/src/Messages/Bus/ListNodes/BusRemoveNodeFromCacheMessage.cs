using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    /// <summary>
    /// Message representing the request to remove a node for the underlying cache.
    /// </summary>
    internal class BusRemoveNodeFromCacheMessage<TNodeId> : MessageBase where TNodeId : INodeId
    {
        /// <summary>
        /// Unique identifier of the node to remove from the cache.
        /// </summary>
        public TNodeId NodeId { get; set; }

        /// <summary>
        /// The id is not checked and may be null or a default value.
        /// </summary>
        public BusRemoveNodeFromCacheMessage(TNodeId nodeId)
        {
            NodeId = nodeId;
        }
    }
}
