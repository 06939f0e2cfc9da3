namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest
{
    using Entities;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A collection that acts just like the <see cref="NodeDictionary" />, but where
    /// the contained elements don't have to be nodes.
    /// </summary>
    public class NodableDictionary<Element> : KeyedCollection<INodeId, Element> where Element : INodable
    {
        /// <summary>
        /// Keyed by NodeId, so two elements for the same node cannot coexist and adding the second
        /// throws.
        /// </summary>
        protected override INodeId GetKeyForItem(Element element)
        {
            return element.NodeId;
        }
    }
}
