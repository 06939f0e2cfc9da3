/*
 * Describes a node reset: the reset type and an optional node-id list, null when omitted, both
 * stored as given.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class ResetNodeCommand : IResetNodeCommand
{
    public ResetNodeCommand(NodeResetType nodeResetType, IReadOnlyList<INodeId>? nodeIds = null)
    {
        ArgumentNullException.ThrowIfNull(nodeResetType);

        ResetType = nodeResetType;
        NodeIds = nodeIds;
    }

    public NodeResetType ResetType { get; }

    public IReadOnlyList<INodeId>? NodeIds { get; }
}
