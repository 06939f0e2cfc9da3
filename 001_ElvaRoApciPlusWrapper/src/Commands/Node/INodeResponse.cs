/*
 * Progress response carrying the list of nodes found.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node;

public interface INodeResponse : IProgressResponse
{
    IReadOnlyList<INode> Nodes { get; }
}
