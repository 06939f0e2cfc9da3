/*
 * Executor-side node reset: besides the observer held by ExecutorMessageBase, it carries the reset
 * type, the adapter actors to contact and an optional list of node ids.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ResetNode;

internal class ProdComResetNodeMessage : ExecutorMessageBase<IResetNodeResult>
{
    public ProdComResetNodeMessage(
        IObserver<IResetNodeResult> observer,
        NodeResetType resetType,
        IReadOnlyList<IActorRef> adapterActors,
        IReadOnlyList<INodeId> nodeIds = null) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(resetType);
        ArgumentNullException.ThrowIfNull(adapterActors);

        ResetType = resetType;
        AdapterActors = adapterActors;
        // NodeIds is stored as given, so it stays null when the caller leaves it out.
        NodeIds = nodeIds;
    }

    public NodeResetType ResetType { get; }
    public IReadOnlyList<INodeId> NodeIds { get; }
    public IReadOnlyList<IActorRef> AdapterActors { get; }
}
