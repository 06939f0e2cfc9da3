using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

/// <summary>
/// Status of node response when performing activities
/// </summary>
public abstract class NodeStatus : INodeStatus
{
    /// <summary>
    /// Error is null on success and set only when the activity failed for this node.
    /// </summary>
    internal NodeStatus(Tea2PlusNodeId nodeId, Exception? error)
    {
        NodeId = nodeId;
        Error = error;
    }

    /// <summary>
    /// If there is an error this will not be null.
    /// </summary>      
    public Exception? Error { get; }

    /// <summary>
    /// Explicit interface member exposing the typed NodeId as INodeId.
    /// </summary>
    INodeId INodable.NodeId => NodeId;

    /// <summary>
    /// Id of the node with a fault.
    /// </summary>
    public Tea2PlusNodeId NodeId { get; }
}
