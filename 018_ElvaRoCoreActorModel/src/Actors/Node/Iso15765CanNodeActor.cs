/*
 * Specializes NodeActorBase for IIso15765CanNode nodes and supplies only the step that turns an
 * untyped routine request into a node-typed one.
 */
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node;

internal class Iso15765CanNodeActor : NodeActorBase<IIso15765CanNode>
{
    public Iso15765CanNodeActor(ILogService logService)
        : base(logService)
    {
    }

    /// <summary>
    /// Passes every field of the incoming request through unchanged and in order, and inserts the
    /// typed node just before the cancellation token.
    /// </summary>
    protected override NodeExecuteRoutineMessage<IIso15765CanNode> CreateNodeExecuteRoutineMessage(
        NodeExecuteRoutineMessage message, IIso15765CanNode node) =>
        new(
            message.Value,
            message.Connection,
            message.ConnectionInformation,
            message.ProductInformation,
            message.PartnerId,
            message.ReplyTo,
            message.RoutineCode,
            message.Pcmd,
            message.RequiresManualStop,
            node,
            message.CancellationToken);
}
