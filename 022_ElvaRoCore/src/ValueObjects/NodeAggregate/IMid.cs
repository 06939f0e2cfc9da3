/*
 * Node id used by J1587 nodes, held as a settable ushort value.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    public interface IMid : IEquatable<IMid>, INodeId
    {
        public ushort Value { get; set; }
    }
}
