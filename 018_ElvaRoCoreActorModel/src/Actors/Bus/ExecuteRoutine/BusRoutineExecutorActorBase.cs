/*
 * Runs one routine at a time on a node actor for a bus-specific subclass, relaying the node's
 * answers to the requester. Idle accepts a bus request, switches to Busy and sends the node a
 * message built by the subclass. Busy forwards progress, completion and errors to the requester
 * and cancellation to the node, then returns to Idle on completion or error.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine;

internal abstract class BusRoutineExecutorActorBase<TNodeId> : ProdComActorBase where TNodeId : INodeId
{
    protected abstract NodeExecuteRoutineMessage CreateNodeExecuteRoutineMessage(IActorRef replyTo, BusExecuteRoutineMessage<TNodeId> message);

    protected BusRoutineExecutorActorBase()
    {
        Become(Idle);
    }

    private void Idle()
    {
        Receive<BusExecuteRoutineMessage<TNodeId>>(message =>
        {
            // Busy captures this request's requester and node; switching first means the catch
            // below must switch back.
            Become(() => Busy(message.ReplyTo, message.NodeActor));

            try
            {
                var executeRoutineMessage = CreateNodeExecuteRoutineMessage(Self, message);
                message.NodeActor.Tell(executeRoutineMessage);
            }
            catch (Exception exception)
            {
                // A request that cannot be sent to the node is answered with an error, as Busy
                // answers a node's error, and the actor returns to Idle.
                Become(Idle);
                HandleError(new ProdComException(exception), message.ReplyTo, Self, Context.Parent);
            }
        });
    }

    private void Busy(IActorRef replyTo, IActorRef? nodeActor)
    {
        Receive<ErroredMessage>(message =>
        {
            // Unlike completion, an error is also reported to the parent.
            Context.Parent.Tell(message);
            replyTo.Tell(message);

            Become(Idle);
        });

        Receive<NodeExecuteRoutineProgressMessage>(message =>
        {
            replyTo.Tell(new BusExecuteRoutineProgressMessage(message.Progress, message.Value));
        });

        Receive<NodeExecuteRoutineCompletedMessage>(message =>
        {
            replyTo.Tell(new BusExecuteRoutineCompletedMessage(message.Progress));

            Become(Idle);
        });

        Receive<CancelMessage>(message =>
        {
            // Cancellation is only forwarded: the actor stays Busy until the node answers with an
            // error or completion, and nothing is sent when no node actor was given.
            nodeActor?.Tell(message);
        });
    }
}
