/*
 * Bundles a node, its identifier and the actor reference for it into one read-only value that
 * cannot be changed after construction.
 */
namespace ElvaRo.Core.ActorModel.Domain;

using Akka.Actor;

using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

public readonly struct NodeCacheItem<TNodeId, TNode, TConnectionInformation>
    where TNodeId : INodeId
    where TNode : INode<TNodeId, TConnectionInformation>
    where TConnectionInformation : IConnectionInformation
{
    public NodeCacheItem(TNodeId id, TNode node, IActorRef actorRef)
    {
        // These checks reject nulls only when this constructor runs; a default(NodeCacheItem)
        // skips it and holds null members.
        ArgumentNullException.ThrowIfNull(id);
        ArgumentNullException.ThrowIfNull(node);
        ArgumentNullException.ThrowIfNull(actorRef);

        Id = id;
        Node = node;
        ActorRef = actorRef;
    }

    public TNodeId Id { get; }

    public TNode Node { get; }

    public IActorRef ActorRef { get; }
}
