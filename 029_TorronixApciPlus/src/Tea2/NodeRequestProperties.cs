/*
 * Node request settings: a flag mask, a product id and sub-assembly types. HasFlag is true when
 * any bit of the mask is set, and HasAllFlags only when every bit is. With Flags A and mask A|B
 * the first is true and the second false. A zero mask gives false and true.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2.Entities;

namespace Torronix.ApciPlus.Tea2
{
    public class NodeRequestProperties : INodeRequestProperties
    {
        public NodeRequestProperties()
        {
        }

        public NodeRequestProperties(NodeProperties flags)
        {
            Flags = flags;
        }

        public NodeProperties Flags { get; set; }

        public int ProductId { get; set; }

        public IReadOnlyCollection<ModuleType> SubAssemblyTypes { get; set; }

        public bool HasFlag(NodeProperties nodeProperyMask) => (Flags & nodeProperyMask) > 0;

        public bool HasAllFlags(NodeProperties nodePropertyMask) => (Flags & nodePropertyMask) == nodePropertyMask;
    }

}
