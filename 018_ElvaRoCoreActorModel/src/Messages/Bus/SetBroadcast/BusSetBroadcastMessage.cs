using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;

/// <summary>
/// A command that represents an Enabling or Disabling broadcast operation; this message contains the necessary data to
/// enable or disable broadcasting
/// </summary>
internal class BusSetBroadcastMessage : MessageBase
{
    /// <summary>Creates a new instance of the <see cref="BusSetBroadcastMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="enableBroadcast">Whether broadcast should be enabled or disabled</param>
    /// <param name="nodeIds">List of Node Ids to be enable/disable broadcast on</param>
    /// <exception cref="ArgumentNullException">
    /// Thrown when the <paramref name="replyTo" /> parameter is null
    /// </exception>
    public BusSetBroadcastMessage(IActorRef replyTo, bool enableBroadcast, IReadOnlyList<INodeId>? nodeIds)
    {
        // In this overload only NodeIds is set and Nodes stays null, so a handler can tell the two
        // forms apart by which list is present.
        ArgumentNullException.ThrowIfNull(replyTo);

        ReplyTo = replyTo;
        EnableBroadcast = enableBroadcast;
        NodeIds = nodeIds;
    }

    /// <summary>Creates a new instance of the <see cref="BusSetBroadcastMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The connection to use when communicating with the network</param>
    /// <param name="enableBroadcast">Whether broadcast should be enabled or disabled</param>
    /// <param name="nodes">List of Nodes to be enable/disable broadcast on</param>
    /// <exception cref="ArgumentNullException">
    /// Thrown when the <paramref name="connection" /> or <paramref name="replyTo" /> parameter is null
    /// </exception>
    public BusSetBroadcastMessage(
        IActorRef replyTo,
        IConnection? connection,
        bool enableBroadcast,
        IReadOnlyList<INode>? nodes)
    {
        // Connection is checked before the reply target, so when both are null the exception names
        // the connection. This overload sets Nodes and leaves NodeIds null.
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(replyTo);

        ReplyTo = replyTo;
        Connection = connection;
        EnableBroadcast = enableBroadcast;
        // The node list may be null or empty. Nothing here defines what either case targets.
        Nodes = nodes;
    }

    /// <summary>
    /// The <see cref="IActorRef" /> to reply to with progress or completion messages
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// The connection to use when communicating with the network
    /// </summary>
    public IConnection? Connection { get; }

    /// <summary>
    /// List of Node Ids to be enable/disable broadcast on
    /// </summary>
    public IReadOnlyList<INodeId>? NodeIds { get; }

    /// <summary>
    /// List of Nodes to be enable/disable broadcast on
    /// </summary>
    public IReadOnlyList<INode>? Nodes { get; }

    /// <summary>
    /// Whether broadcast should be enabled or disabled
    /// </summary>
    public bool EnableBroadcast { get; }
}
