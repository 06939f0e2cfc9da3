/*
 * Keeps an in-memory map from node id to a cache item that pairs a node with its actor reference,
 * plus a Dirty or Cached state flag. Items live in a ConcurrentDictionary keyed by the node's Id.
 * Adds never overwrite an existing item, so each node-replacing Update removes the old entry
 * before adding the new one. State changes only through Clear, MarkAsDirty and MarkAsCached;
 * adding, updating or deleting items leaves it unchanged. Lookups by node fall back to a linear
 * Equals scan when the direct key lookup misses.
 */
using Akka.Actor;
using System.Collections.Concurrent;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Repositories
{
    internal class NodeCacheRepository<TNodeId, TNode, TConnectionInformation> : INodeCacheRepository<
        TNodeId,
        TNode,
        TConnectionInformation>
        where TNodeId : INodeId
        where TNode : INode<TNodeId, TConnectionInformation>
        where TConnectionInformation : IConnectionInformation
    {
        /// <summary>
        /// Accessed through IDictionary, whose Add throws on a duplicate key; the entity Add below
        /// checks ContainsKey first to avoid that.
        /// </summary>
        private readonly IDictionary<TNodeId, NodeCacheItem<TNodeId, TNode, TConnectionInformation>> nodeCacheItems = new ConcurrentDictionary<TNodeId, NodeCacheItem<TNodeId, TNode, TConnectionInformation>>();

        public CacheState State { get; private set; }

        /// <summary>
        /// A null node or actor reference is ignored silently instead of throwing. The item's key
        /// is taken from node.Id.
        /// </summary>
        public void Add(TNode node, IActorRef actorRef)
        {
            if(node is null ||
                actorRef is null)
            {
                return;
            }

            var entity = CreateNodeCacheItem(node, actorRef);

            Add(entity);
        }

        /// <summary>
        /// First write wins: if an item with the same Id is already cached, the new one is dropped
        /// and the old one is kept. The method is virtual, so subclasses see each insertion,
        /// including those made through Add(node, actorRef) and the Update methods that call Add.
        /// </summary>
        public virtual void Add(NodeCacheItem<TNodeId, TNode, TConnectionInformation> entity)
        {
            if (nodeCacheItems.ContainsKey(entity.Id))
            {
                return;
            }

            nodeCacheItems.Add(entity.Id, entity);
        }

        public bool Any()
        {
            return nodeCacheItems.Any();
        }

        /// <summary>
        /// The predicate sees only the ids, never the nodes or actor references.
        /// </summary>
        public bool Any(Predicate<TNodeId> predicate)
        {
            return nodeCacheItems.Any(x => predicate(x.Key));
        }

        public bool Contains(TNodeId id)
        {
            return nodeCacheItems.ContainsKey(id);
        }

        /// <summary>
        /// If the direct lookup misses, this scans the keys with the node id's own Equals, which
        /// can match a key the dictionary lookup did not find.
        /// </summary>
        public bool Contains(TNode node)
        {
            if (nodeCacheItems.ContainsKey(node.Id))
            {
                return true;
            }

            return nodeCacheItems.Any(x => node.Id!.Equals(x.Key));
        }

        /// <summary>
        /// Emptying the cache also marks it Dirty, so MarkAsCached is needed again after it is
        /// refilled.
        /// </summary>
        public void Clear()
        {
            nodeCacheItems.Clear();
            State = CacheState.Dirty;
        }

        public void Delete(TNodeId id)
        {
            if (nodeCacheItems.ContainsKey(id))
            {
                nodeCacheItems.Remove(id);
            }
        }

        /// <summary>
        /// Returns a new list on each call, so later adds or deletes do not change a list already
        /// handed out.
        /// </summary>
        public IReadOnlyList<NodeCacheItem<TNodeId, TNode, TConnectionInformation>> GetAll()
        {
            return nodeCacheItems.Values.ToList();
        }

        public IReadOnlyList<TNode> GetAllNodes()
        {
            return GetAll().Select(i => i.Node).ToList();
        }

        /// <summary>
        /// An unknown id throws NodeNotFoundInCacheException; call Contains first when the id may
        /// be absent.
        /// </summary>
        public NodeCacheItem<TNodeId, TNode, TConnectionInformation> GetById(TNodeId id)
        {
            if (!nodeCacheItems.TryGetValue(id, out NodeCacheItem<TNodeId, TNode, TConnectionInformation> item))
            {
                throw new NodeNotFoundInCacheException(id);
            }

            return item;
        }

        /// <summary>
        /// Null or empty ids give an empty array. Unknown ids are skipped, and results follow the
        /// dictionary's order, not the order of ids. For ids [B, X] with only A and B cached, the
        /// result is just B's item.
        /// </summary>
        public IReadOnlyList<NodeCacheItem<TNodeId, TNode, TConnectionInformation>> GetByIds(IReadOnlyList<TNodeId> ids)
        {
            if (ids.IsNullOrEmpty())
            {
                return Array.Empty<NodeCacheItem<TNodeId, TNode, TConnectionInformation>>();
            }

            return nodeCacheItems.Where(i => ids.Contains(i.Key)).Select(i => i.Value).ToList();
        }

        public bool IsNullOrEmpty()
        {
            return nodeCacheItems.IsNullOrEmpty();
        }

        /// <summary>
        /// Replaces the cached node but keeps the actor reference already stored for it. A node
        /// that isn't cached is ignored, not added.
        /// </summary>
        public void Update(TNode node)
        {
            if(node is null ||
                node.Id is null)
            {
                return;
            }

            if (!TryGetByNode(node, out NodeCacheItem<TNodeId, TNode, TConnectionInformation> oldCacheItem))
            {
                return;
            }

            var entity = CreateNodeCacheItem(node, oldCacheItem.ActorRef);
            // Delete must run before Add, because Add ignores an existing key; in the other order
            // the old item would stay.
            Delete(oldCacheItem.Id);
            Add(entity);
        }

        /// <summary>
        /// Swaps only the actor reference, keeping the cached node, and writes in place through the
        /// indexer. The actor reference is not checked, so a null one is stored.
        /// </summary>
        public void Update(TNodeId nodeId, IActorRef actorRef)
        {
            if (nodeId is null ||
                !nodeCacheItems.TryGetValue(nodeId, out NodeCacheItem<TNodeId, TNode, TConnectionInformation> cachedNodeCacheItem))
            {
                return;
            }

            var entity = new NodeCacheItem<TNodeId, TNode, TConnectionInformation>(nodeId, cachedNodeCacheItem.Node, actorRef);
            nodeCacheItems[nodeId] = entity;
        }

        /// <summary>
        /// Replaces both the node and the actor reference of a node that is already cached. Nothing
        /// happens if any argument is null or the node isn't found.
        /// </summary>
        public void Update(TNode node, IActorRef actorRef)
        {
            if (node is null ||
                node.Id is null ||
                actorRef is null)
            {
                return;
            }

            if (!TryGetByNode(node, out NodeCacheItem<TNodeId, TNode, TConnectionInformation> oldCacheItem))
            {
                return;
            }

            var entity = CreateNodeCacheItem(node, actorRef);

            Delete(oldCacheItem.Id);
            Add(entity);
        }

        /// <summary>
        /// Only ids already present are replaced; an entity with an unknown id is not inserted.
        /// </summary>
        public void Update(NodeCacheItem<TNodeId, TNode, TConnectionInformation> entity)
        {
            if (!nodeCacheItems.ContainsKey(entity.Id))
            {
                return;
            }

            Delete(entity.Id);
            Add(entity);
        }

        public void MarkAsDirty()
        {
            State = CacheState.Dirty;
        }

        public void MarkAsCached()
        {
            State = CacheState.Cached;
        }

        private static NodeCacheItem<TNodeId, TNode, TConnectionInformation> CreateNodeCacheItem(TNode node, IActorRef actorRef)
        {
            return new NodeCacheItem<TNodeId, TNode, TConnectionInformation>(node.Id, node, actorRef);
        }

        /// <summary>
        /// Tries the direct key lookup first, then scans for an item whose Id equals node.Id. The
        /// item found this way is keyed by its own Id, which is why callers delete by
        /// oldCacheItem.Id rather than by node.Id.
        /// </summary>
        private bool TryGetByNode(TNode node, out NodeCacheItem<TNodeId, TNode, TConnectionInformation> item)
        {
            if (!nodeCacheItems.TryGetValue(node.Id, out item))
            {
                NodeCacheItem<TNodeId, TNode, TConnectionInformation> nodeCacheItem = nodeCacheItems.Values.FirstOrDefault(x => node.Id!.Equals(x.Id));

                if(nodeCacheItem.Id is null)
                {
                    return false;
                }

                item = nodeCacheItem;
            }

            return true;
        }
    }
}
