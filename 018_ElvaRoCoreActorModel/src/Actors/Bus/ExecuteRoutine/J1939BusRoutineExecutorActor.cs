using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine;

/// <summary>
/// Only requests flagged IsBendix are supported on J1939.
/// </summary>
internal class J1939BusRoutineExecutorActor : BusRoutineExecutorActorBase<IJ1939NodeId>
{
    protected override NodeExecuteRoutineMessage CreateNodeExecuteRoutineMessage(IActorRef replyTo, BusExecuteRoutineMessage<IJ1939NodeId> message)
    {
        // Throwing here happens after the base has already switched to Busy, so the message is not
        // sent to the node; the base answers the requester with the error.
        if (!message.IsBendix)
        {
            throw new NotSupportedException();
        }

        return new NodeExecuteRoutineMessage(
            message.Value,
            message.Connection,
            message.ConnectionInformation,
            message.ProductInformation,
            message.PartnerId,
            Context.Self,
            message.RoutineCode,
            message.Pcmd,
            message.RequiresManualStop,
            message.CancellationToken);
    }
}
