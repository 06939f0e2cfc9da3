/*
 * Node request filter that selects nodes by a read-only list of Tea2Plus node ids.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface INodeIdFilter : INodeRequestFilter
{
    IReadOnlyList<ITea2PlusNodeId> NodeIdList { get; }
}
