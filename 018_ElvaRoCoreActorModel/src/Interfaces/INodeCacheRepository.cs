using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// The nodes a bus has listed, each with the actor that handles it.
/// </summary>
internal interface INodeCacheRepository<TNodeId, TNode, TConnectionInformation>
    where TNodeId : INodeId
    where TNode : INode<TNodeId, TConnectionInformation>
    where TConnectionInformation : IConnectionInformation
{
    /// <summary>
    /// State is the only member here that reports on the cache as a whole, not on its items.
    /// </summary>
    CacheState State { get; }

    void Add(TNode node, IActorRef actorRef);

    void Add(NodeCacheItem<TNodeId, TNode, TConnectionInformation> entity);

    bool Any();

    /// <summary>
    /// The predicate sees node ids only, not whole nodes or their actors.
    /// </summary>
    bool Any(Predicate<TNodeId> predicate);

    void Clear();

    void Delete(TNodeId id);

    /// <summary>
    /// GetAll returns items that include the actor references, while GetAllNodes returns the nodes
    /// alone.
    /// </summary>
    IReadOnlyList<NodeCacheItem<TNodeId, TNode, TConnectionInformation>> GetAll();

    IReadOnlyList<TNode> GetAllNodes();

    NodeCacheItem<TNodeId, TNode, TConnectionInformation> GetById(TNodeId id);

    IReadOnlyList<NodeCacheItem<TNodeId, TNode, TConnectionInformation>> GetByIds(IReadOnlyList<TNodeId> ids);

    void MarkAsDirty();

    void MarkAsCached();
}
