/*
 * Carries a request to put a single node into normal mode, with the actor that receives updates
 * and optional bus actors for reaching the node.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SetNodeNormalMode;

internal class AdapterSetNodeNormalModeMessage : MessageBase
{
    public IActorRef ReplyTo { get; }
    public INodeId NodeId { get; }
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }

    public AdapterSetNodeNormalModeMessage(
        IActorRef replyTo,
        INodeId nodeId,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // Reply target and node are required and throw when null, while bus actors may stay null.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(nodeId);

        ReplyTo = replyTo;
        NodeId = nodeId;
        BusActors = busActors;
    }
}
