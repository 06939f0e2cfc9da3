/*
 * Names the single node for a normal-mode request; a null node id is rejected with
 * ArgumentNullException.
 */
namespace ElvaRo.Core.Interfaces.Commands;

using ElvaRo.Core.ValueObjects.NodeAggregate;

public class SetNodeNormalModeCommand : ISetNodeNormalModeCommand
{
    public SetNodeNormalModeCommand(INodeId nodeId)
    {
        ArgumentNullException.ThrowIfNull(nodeId);

        NodeId = nodeId;
    }

    public INodeId NodeId { get; }
}
