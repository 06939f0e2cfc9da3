using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SetNodeNormalMode;

/// <inheritdoc />
/// <summary>
/// A command that represents a SetNodeNormal operation for the J1587 protocol; this message contains the necessary data
/// to execute the SetNodeNormal operation
/// </summary>
internal class J1587BusSetNodeNormalModeMessage
    : BusSetNodeNormalModeMessageBase<IMid, IJ1587Node, IJ1587ConnectionInformation>
{
    /// <summary>Creates a new instance of the <see cref="J1587BusSetNodeNormalModeMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="nodeId">The node ID to send the <b>SetNodeNormal</b> command to</param>
    public J1587BusSetNodeNormalModeMessage(IActorRef replyTo, IMid nodeId) : base(replyTo, nodeId)
    {
    }

    /// <inheritdoc />
    /// <summary>
    /// Creates a new instance of the <see cref="J1587BusSetNodeNormalModeMessage" /> class.
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="connection">The connection to use when communicating with the network</param>
    /// <param name="nodeId">The node ID to send the <b>SetNodeNormalMode</b> command to</param>
    /// <param name="node">The node to use when determining the normal transport layer</param>
    /// <param name="connectionMode">Extra information about connection</param>
    public J1587BusSetNodeNormalModeMessage(
        IActorRef replyTo,
        IConnection? connection,
        IMid nodeId,
        IJ1587Node? node = null,
        IConnectionMode? connectionMode = null) : base(replyTo, connection, nodeId, node, connectionMode)
    {
    }
}
