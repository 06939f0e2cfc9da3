using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    /// <summary>
    /// Message representing the request to add a node to the underlying cache.
    /// </summary>
    internal class BusAddNodeToCacheMessage<TNode> : MessageBase where TNode : INode
    {
        /// <summary>
        /// Node to add to the cache.
        /// </summary>
        public TNode Node { get; set; }

        /// <summary>
        /// The node is not checked and may be null or a default value.
        /// </summary>
        public BusAddNodeToCacheMessage(TNode node)
        {
            Node = node;
        }
    }
}
