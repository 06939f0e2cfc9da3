/*
 * Wraps a failure tied to a node and an optional fault. The original error is kept as the inner
 * exception, and both identifiers are exposed as read-only properties.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class FaultException : Exception
    {
        internal FaultException(INodeId nodeId, IFaultId faultId, Exception error)
            : base(CreateMsg(nodeId, faultId), error)
        {
            NodeId = nodeId;
            FaultId = faultId;
        }

        private static string CreateMsg(INodeId nodeId, IFaultId faultId)
        {
            // A null fault id switches the message to the unspecified-fault wording. The node id
            // is formatted as given, so a null node prints as an empty slot.
            return faultId == null
                                   ? string.Format("Error for unspecified fault on node {0}.", nodeId)
                                   : string.Format("Error for fault {0} on node {1}.", faultId, nodeId);
        }

        public IFaultId FaultId { get; private set; }

        public INodeId NodeId { get; private set; }
    }
}
