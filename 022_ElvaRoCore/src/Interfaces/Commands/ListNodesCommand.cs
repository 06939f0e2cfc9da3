/*
 * Describes a node-listing request: a header, an optional node-id list left null when omitted, and
 * a physical-readout flag that defaults to false. Nothing is validated.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class ListNodesCommand : IListNodesCommand
{

    public ListNodesCommand(IHeader header, IReadOnlyList<INodeId>? nodeIds = null, bool forcePhysicalReadout = false)
    {
        NodeIds = nodeIds;
        ForcePhysicalReadout = forcePhysicalReadout;
        Header = header;
    }

    public IReadOnlyList<INodeId>? NodeIds { get; }

    public bool ForcePhysicalReadout { get; }

    public IHeader Header { get; }
}
