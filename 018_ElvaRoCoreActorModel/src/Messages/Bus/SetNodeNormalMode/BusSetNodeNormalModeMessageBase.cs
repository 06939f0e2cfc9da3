using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SetNodeNormalMode;

/// <summary>
/// A command that represents a commanded SetNodeNormal operation; this message contains the necessary data to execute
/// the SetNodeNormal operation
/// </summary>
internal abstract class BusSetNodeNormalModeMessageBase<TNodeId, TNode, TConnectionInformation> : MessageBase
    where TNodeId : INodeId
    where TNode : INode<TNodeId, TConnectionInformation>
    where TConnectionInformation : IConnectionInformation
{
    /// <summary>Creates a new instance of the <see cref="BusSetNodeNormalModeMessageBase{TNodeId,TNode,TConnectionInformation}" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="nodeId">The node ID to send the <b>SetNodeNormal</b> command to</param>
    protected BusSetNodeNormalModeMessageBase(IActorRef replyTo, TNodeId nodeId)
    {
        // The reply target and node ID are both required. The node ID check also covers value-type
        // IDs, for which ThrowIfNull never throws.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(nodeId);
        ReplyTo = replyTo;
        NodeId = nodeId;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="BusSetNodeNormalModeMessageBase{TNodeId,TNode,TConnectionInformation}" /> class.
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The connection to use when communicating with the network</param>
    /// <param name="nodeId">The node ID to send the <b>SetNodeNormalMode</b> command to</param>
    /// <param name="node">The node to use when determining the normal transport layer</param>
    /// <param name="connectionMode">Extra information about connection</param>
    protected BusSetNodeNormalModeMessageBase(
        IActorRef replyTo,
        IConnection? connection,
        TNodeId nodeId,
        TNode? node,
        IConnectionMode? connectionMode = null)
        : this(replyTo, nodeId)
    {
        // The connection is mandatory in this overload. Node and ConnectionMode may both be null,
        // and the handler is expected to cope with their absence.
        ArgumentNullException.ThrowIfNull(connection);
        Connection = connection;
        // Node is optional. When it is null, nothing here supplies the transport-layer details
        // that Node would otherwise provide.
        Node = node;
        ConnectionMode = connectionMode;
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
    /// Gets the node ID of the node to send the <b>SetNodeNormal</b> command to
    /// </summary>
    public TNodeId NodeId { get; }

    /// <summary>
    /// Gets the node to use when determining the normal transport layer
    /// </summary>
    public TNode? Node { get; }

    /// <summary>
    /// The connection mode to use when setting the node to normal mode
    /// </summary>
    public IConnectionMode? ConnectionMode { get; }
}
