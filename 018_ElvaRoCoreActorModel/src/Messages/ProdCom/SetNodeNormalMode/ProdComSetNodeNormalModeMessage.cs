/*
 * Executor-side request to put one node into normal mode: it carries the adapter actors to contact
 * and the single target node id, both required, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;

internal class ProdComSetNodeNormalModeMessage : ExecutorMessageBase<ISetNodeNormalModeResult>
{
    public ProdComSetNodeNormalModeMessage(
        IObserver<ISetNodeNormalModeResult> observer,
        IReadOnlyList<IActorRef> adapterActors,
        INodeId nodeId) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(adapterActors);
        ArgumentNullException.ThrowIfNull(nodeId);

        AdapterActors = adapterActors;
        NodeId = nodeId;
    }

    public IReadOnlyList<IActorRef> AdapterActors { get; }
    public INodeId NodeId { get; }
}
