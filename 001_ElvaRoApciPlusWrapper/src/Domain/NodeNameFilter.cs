/*
 * Selects by a read-only list of node names.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class NodeNameFilter : INodeNameFilter
{
    public IReadOnlyList<INodeName> NodeNames { get; set; }
}
