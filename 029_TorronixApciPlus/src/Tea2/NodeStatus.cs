/*
 * Abstract base recording which Tea2 node a status concerns, plus an optional exception, through a
 * private protected constructor. The explicit INodable.NodeId returns the same id typed as
 * INodeId.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2
{
    public abstract class NodeStatus : INodeStatus
    {
        private protected NodeStatus(Tea2NodeId tea2NodeId, Exception exception)
        {
            NodeId = tea2NodeId;
            Error = exception;
        }

        public Exception Error { get; }

        INodeId INodable.NodeId => NodeId;

        public Tea2NodeId NodeId { get; }
    }
}
