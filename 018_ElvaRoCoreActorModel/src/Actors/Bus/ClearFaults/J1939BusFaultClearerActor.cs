/*
 * Runs a J1939 bus fault clear by handing it to a child J1939FaultClearerActor and relaying the
 * child's messages. A request stores the reply target, sends the child a clear message that names
 * this actor as its recipient, and switches to Busy. In Busy, progress is rewrapped as bus
 * progress for the reply target. Completion or an error goes to both the reply target and the
 * parent, after which the child is stopped, a new one is created and the actor returns to Idle.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ClearFaults;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ClearFaults;

internal class J1939BusFaultClearerActor : ProdComActorBase
{
    private IActorRef? replyTo;
    private IActorRef j1939Actor;

    public J1939BusFaultClearerActor()
    {
        this.j1939Actor = Context.CreateActor<J1939FaultClearerActor>();
        Become(Idle);
    }

    private void Idle()
    {
        Receive<J1939BusClearFaultsMessage>(this.Handle);
    }

    private void Busy(IActorRef j1939Actor)
    {
        Receive<ErroredMessage>(message =>
        {
            replyTo?.Tell(message);
            Parent.Tell(message);
            // The child is stopped after an error and replaced, and the actor returns to Idle.
            j1939Actor.Tell(PoisonPill.Instance);
            this.j1939Actor = Context.CreateActor<J1939FaultClearerActor>();
            Become(Idle);
        });

        Receive<J1939ClearFaultsProgressMessage>(message =>
        {
            replyTo?.Tell(new BusClearFaultsProgressMessage(message.Progress, message.Result));
        });

        Receive<J1939ClearFaultsCompletedMessage>(message =>
        {
            var completedMessage = new BusClearFaultsCompletedMessage(message.Progress);
            replyTo?.Tell(completedMessage);
            Parent.Tell(completedMessage);
            // The child is stopped after completion and replaced for the next request.
            j1939Actor.Tell(PoisonPill.Instance);
            this.j1939Actor = Context.CreateActor<J1939FaultClearerActor>();
            Become(Idle);
        });
    }

    private void Handle(J1939BusClearFaultsMessage message)
    {
        replyTo = message.ReplyTo;
        // Context.Self is passed so that the child's progress, completion and error messages come
        // back to the Busy handlers.
        var clearFaultsMessage = new J1939ClearFaultsMessage(message.Connection, Context.Self, message.MessengerCoordinatorActor, message.Nodes);
        this.j1939Actor.Tell(clearFaultsMessage);

        // Busy registers no handler for J1939BusClearFaultsMessage, so a new request arriving
        // mid-run is not handled until Idle is restored.
        Become(() => Busy(this.j1939Actor));
    }
}
