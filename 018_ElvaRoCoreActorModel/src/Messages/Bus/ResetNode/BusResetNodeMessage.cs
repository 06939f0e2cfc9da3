using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;

/// <summary>
/// A command that represents a commanded ResetNode operation; this message contains the necessary data to execute the
/// ResetNode operation
/// </summary>
/// <remarks>
/// Represents a command that instructs a node to perform a reset operation. Contains the actor to receive progress
/// updates, the type of reset to perform, and the target node.
/// </remarks>
internal class BusResetNodeMessage : MessageBase
{
    /// <summary>Creates a new instance of the <see cref="BusResetNodeMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="resetType">Type of Reset that is going to be executed on the Node</param>
    /// <param name="nodeIds">List of Nodes Ids to be reset</param>
    /// <exception cref="ArgumentNullException">Thrown when
    /// <paramref name="replyTo" /> is null.</exception>
    public BusResetNodeMessage(
        IActorRef replyTo,
        NodeResetType resetType,
        IReadOnlyList<INodeId>? nodeIds = null)
    {
        // ResetType is passed to a null check on the next line. For a value-type enum that check
        // never throws.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(resetType);

        ReplyTo = replyTo;
        ResetType = resetType;
        // NodeIds defaults to null. In this overload Connection and Nodes are always null.
        NodeIds = nodeIds;
    }

    /// <summary>Creates a new instance of the <see cref="BusResetNodeMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="resetType">Type of Reset that is going to be executed on the Node</param>
    /// <param name="connection">Server connection to send the message to</param>
    /// <param name="nodes">List of Node to be Reset</param>
    /// <exception cref="ArgumentNullException">Thrown when
    /// <paramref name="replyTo" /> or <paramref name="connection" /> is null.</exception>
    public BusResetNodeMessage(
        IActorRef replyTo,
        NodeResetType resetType,
        IConnection? connection,
        IReadOnlyList<INode>? nodes = null
    )
    {
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(resetType);
        // This overload requires a connection, sets Nodes and leaves NodeIds null. Only one of the
        // two lists is ever populated.
        ArgumentNullException.ThrowIfNull(connection);

        ReplyTo = replyTo;
        ResetType = resetType;
        Connection = connection;
        Nodes = nodes;
    }

    /// <summary>
    /// The <see cref="IActorRef" /> to reply to with progress or completion messages
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Type of Reset that is going to be executed on the Node
    /// </summary>
    public NodeResetType ResetType { get; }

    /// <summary>
    /// List of Nodes Ids to be reset
    /// </summary>
    public IReadOnlyList<INodeId>? NodeIds { get; }

    /// <summary>
    /// Server connection to send the message to
    /// </summary>
    public IConnection? Connection { get; }

    /// <summary>
    /// List of Node to be Reset
    /// </summary>
    public IReadOnlyList<INode>? Nodes { get; }
}
