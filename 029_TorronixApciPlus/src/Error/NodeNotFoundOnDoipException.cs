/*
 * Reports a node address that is absent from DoIP, listing the addresses that were found. Both are
 * kept as properties, and an inner exception is optional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Torronix.ApciPlus.Error
{
    public class NodeNotFoundOnDoipException : Exception
    {
        public UInt16 NodeAddress { get; private set; }
        public IEnumerable<UInt16> FoundNodes { get; private set; }

        internal NodeNotFoundOnDoipException(UInt16 nodeAddress, IEnumerable<UInt16> foundNodes, Exception innerException=null) : base(CreateMessage(nodeAddress, foundNodes), innerException)
        {
            NodeAddress = nodeAddress;
            FoundNodes = foundNodes;
        }

        private static string CreateMessage(ushort nodeAddress, IEnumerable<UInt16> foundNodes)
        {
            var message = new StringBuilder();

            // With found nodes, node 0x1234 and found {0x10, 0x20} yield "Node 0x1234 not found on
            // DoIP. Found nodes: [0x0010, 0x0020].". With none found, the text is only "No nodes
            // found on DoIP." and the requested address is not shown.
            if (foundNodes.Any())
            {
                message.AppendFormat("Node 0x{0:X4} not found on DoIP.", nodeAddress);
                message.AppendFormat(" Found nodes: [0x{0:X4}", foundNodes.First());
                foreach (UInt16 node in foundNodes.Skip(1))
                {
                    message.AppendFormat(", 0x{0:X4}", node);
                }
                message.Append("].");
            }
            else
            {
                message.Append("No nodes found on DoIP.");
            }

            return message.ToString();
        }
    }
}
