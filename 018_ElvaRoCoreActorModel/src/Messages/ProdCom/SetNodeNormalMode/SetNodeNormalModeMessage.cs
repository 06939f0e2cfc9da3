/*
 * Requests that one node be set to normal mode; the node id is required, and the result observer
 * is passed to RequestMessageBase.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;

internal class SetNodeNormalModeMessage : RequestMessageBase<ISetNodeNormalModeResult>
{
    public SetNodeNormalModeMessage(
        IObserver<ISetNodeNormalModeResult> observer,
        INodeId nodeId) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(nodeId);

        NodeId = nodeId;
    }

    public INodeId NodeId { get; }
}
