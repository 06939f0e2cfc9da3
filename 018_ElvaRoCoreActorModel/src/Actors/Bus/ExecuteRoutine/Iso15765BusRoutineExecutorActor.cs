/*
 * Supplies the node request for ISO 15765 routine runs driven by the base executor, copying the
 * bus request's fields one to one.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine;

internal class Iso15765BusRoutineExecutorActor : BusRoutineExecutorActorBase<IIso15765NodeId>
{
    protected override NodeExecuteRoutineMessage CreateNodeExecuteRoutineMessage(IActorRef replyTo, BusExecuteRoutineMessage<IIso15765NodeId> message)
    {
        // Naming Context.Self as reply target sends the node's progress, completion and errors
        // back to the base's Busy handlers.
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
