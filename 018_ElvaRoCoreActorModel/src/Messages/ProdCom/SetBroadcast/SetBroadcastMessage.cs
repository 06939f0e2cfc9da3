/*
 * Requests that broadcast be enabled or disabled for a list of node ids; the list must not be
 * null, and the observer goes to RequestMessageBase.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SetBroadcast;

internal class SetBroadcastMessage : RequestMessageBase<ISetBroadcastResult>
{
    public SetBroadcastMessage(
        IObserver<ISetBroadcastResult> observer,
        bool enableBroadcast,
        IReadOnlyList<INodeId> nodeIds) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(nodeIds);

        EnableBroadcast = enableBroadcast;
        NodeIds = nodeIds;
    }

    public bool EnableBroadcast { get; }
    public IReadOnlyList<INodeId> NodeIds { get; }
}
