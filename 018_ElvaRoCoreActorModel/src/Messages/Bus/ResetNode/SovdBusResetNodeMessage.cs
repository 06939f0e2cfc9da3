using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;

/// <summary>
/// A command that represents a commanded ResetNode operation for the SOVD protocol; this message contains the necessary data to execute the
/// ResetNode operation
/// </summary>
/// <remarks>Creates a new instance of the <see cref="SovdBusResetNodeMessage" /> class.</remarks>
/// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
/// <param name="sovdConnection">The SOVD connection to use when communicating with the network</param>
/// <param name="resetType">Type of Reset that is going to be executed on the Node</param>
/// <param name="nodeActors">Map of node actors representing the known SOVD nodes</param>
/// <param name="requestedNodeIds">List of Node Ids to be reset; if null or empty all ECUs will be reset</param>
/// <remarks>
/// Represents a command that instructs a node to perform a reset operation. Contains the actor to receive progress
/// updates, the type of reset to perform, and the target node.
/// </remarks>
internal class SovdBusResetNodeMessage(
    IActorRef replyTo,
    ISovdConnection sovdConnection,
    NodeResetType resetType,
    IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? nodeActors = null,
    IReadOnlyList<IIso15765NodeId>? requestedNodeIds = null) : MessageBase
{
    /// <summary>
    /// The <see cref="IActorRef" /> to reply to with progress or completion messages
    /// </summary>
    public IActorRef ReplyTo { get; } = replyTo;

    /// <summary>
    /// Type of Reset that is going to be executed on the Node
    /// </summary>
    public NodeResetType ResetType { get; } = resetType;

    /// <summary>
    /// The SOVD connection to use when communicating with the network; this connection will be used for all SOVD
    /// messages sent from or received by the PC-Laser (when applicable)
    /// </summary>
    public ISovdConnection? SovdConnection { get; } = sovdConnection;

    /// <summary>
    /// Map of node actors representing the known SOVD nodes; this is used to get the actor paths for each node and send progress
    /// messages to the appropriate actors for reporting the status of handling messages during the SOVD Reset operation.  If null
    /// or empty, no progress messages will be sent.
    /// </summary>
    public IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? NodeActors { get; } = nodeActors;

    /// <summary>
    /// List of Node Ids to be reset; if null or empty all ECUs will be reset
    /// </summary>
    public IReadOnlyList<IIso15765NodeId>? RequestedNodeIds { get; } = requestedNodeIds;
}
