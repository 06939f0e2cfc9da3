namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest
{
    using System.Collections.ObjectModel;
    using Torronix.ApciPlus.Architecture.Entities;

    /// <summary>
    /// The NodeDictionary is a specialized collection for <see cref="INode" />s. It is an entity
    /// in its own right which is used in various contexts. Such contexts are vehicles
    /// where the collection represents the nodes <see cref="IVehicle.Nodes" /> of the vehicle itself and
    /// <see cref="NodeRequestProgress" /> where the nodes are the receivers of the fingerpints.
    /// </summary>
    /// <seealso cref="NodableDictionary{Element}" /> for collections that contain
    /// elements which are nodable and not necessarily nodes.
    public class NodeDictionary : KeyedCollection<INodeId, INode>
    {
        /// <summary>
        /// Constructs a new NodeDictionary which is initially empty.
        /// </summary>
        public NodeDictionary()
        { }

        /// <summary>
        /// Constructs a new dictionary as a copy of another.
        /// </summary>
        /// <param name="other">Collection to copy from</param>
        public NodeDictionary(NodeDictionary other)
        {
            // Adding one by one rebuilds the key lookup for this collection; a duplicate node id
            // throws ArgumentException as in any KeyedCollection.
            foreach (var node in other)
            {
                this.Add(node);
            }
        }

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <returns>The key for the specified element.</returns>
        /// <param name="node">The element from which to extract the key.</param>
        protected override INodeId GetKeyForItem(INode node)
        {
            // The key is read once when the node is added; changing a node's Id afterwards leaves
            // the lookup pointing at the old key.
            return node.Id;
        }
    }
}
