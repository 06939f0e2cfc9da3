/*
 * Settable implementation of the node id filter, holding Tea2Plus node ids.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class NodeIdFilter : INodeIdFilter
{
    public IReadOnlyList<ITea2PlusNodeId> NodeIdList { get; set; }
}
