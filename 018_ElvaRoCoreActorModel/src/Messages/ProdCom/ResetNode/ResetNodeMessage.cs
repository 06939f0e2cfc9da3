/*
 * Requests a reset of the given type, optionally limited to a list of node ids; only the reset
 * type is null-checked.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ResetNode;

internal class ResetNodeMessage : RequestMessageBase<IResetNodeResult>
{
    public ResetNodeMessage(
        IObserver<IResetNodeResult> observer,
        NodeResetType nodeResetType,
        IReadOnlyList<INodeId> nodeIds = null) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(nodeResetType);

        ResetType = nodeResetType;
        // Left null when no node ids are passed.
        NodeIds = nodeIds;
    }

    public NodeResetType ResetType { get; }
    public IReadOnlyList<INodeId> NodeIds { get; }
}
