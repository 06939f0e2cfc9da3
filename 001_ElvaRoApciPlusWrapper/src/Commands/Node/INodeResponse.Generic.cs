/*
 * Narrows a node response's node list to one node type.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node;

public interface INodeResponse<out TNode> : INodeResponse
where TNode : INode
{
    new IReadOnlyList<TNode> Nodes { get; }
}
