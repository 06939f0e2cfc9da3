/*
 * Executor-side broadcast change: it carries the adapter actors to contact, the flag that turns
 * broadcast on or off, and the node ids, while ExecutorMessageBase keeps the observer.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetBroadcast;

internal class ProdComSetBroadcastMessage : ExecutorMessageBase<ISetBroadcastResult>
{
    public ProdComSetBroadcastMessage(
        IObserver<ISetBroadcastResult> observer,
        IReadOnlyList<IActorRef> adapterActors,
        bool enabled,
        IReadOnlyList<INodeId> nodeIds = null) : base(observer)
    {
        // Both lists are checked here, and a null list throws ArgumentNullException.
        ArgumentNullException.ThrowIfNull(adapterActors);
        ArgumentNullException.ThrowIfNull(nodeIds);

        AdapterActors = adapterActors;
        Enabled = enabled;
        NodeIds = nodeIds;
    }

    public IReadOnlyList<INodeId> NodeIds { get; }
    public IReadOnlyList<IActorRef> AdapterActors { get; }
    public bool Enabled { get; }
}
