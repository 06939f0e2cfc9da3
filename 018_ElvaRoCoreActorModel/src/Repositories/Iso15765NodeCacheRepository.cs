/*
 * Node cache for ISO 15765 CAN nodes that also remembers the last added node flagged IsIC and the
 * last one flagged IsICGfx.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Repositories
{
    internal class Iso15765NodeCacheRepository : NodeCacheRepository<
        IIso15765NodeId,
        IIso15765CanNode,
        IIso15765CanConnectionInformation>
    {
        public IIso15765CanNode LastICValidReadout;
        public IIso15765CanNode LastICGfxValidReadout;

        /// <summary>
        /// Both fields are set before base.Add runs, so they change even when base.Add drops a
        /// duplicate id. A node with both flags counts only as IsIC. Clear and Delete leave the
        /// fields set.
        /// </summary>
        public override void Add(Domain.NodeCacheItem<IIso15765NodeId, IIso15765CanNode, IIso15765CanConnectionInformation> entity)
        {
            if (entity.Node.IsIC)
            {
                LastICValidReadout = entity.Node;
            }
            else if (entity.Node.IsICGfx)
            {
                LastICGfxValidReadout = entity.Node;
            }

            base.Add(entity);
        }
    }
}
