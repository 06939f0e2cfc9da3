/*
 * Identifies products on a J1939 bus for one requester at a time by delegating to a single child
 * identifier actor created once in the constructor. A request records the requester and protocol,
 * sends an empty progress at once, registers the child in a composite progress and starts it.
 * Child progress is folded into that composite and relayed. Completion goes to the requester and
 * parent only once the composite counts as finished; errors go to both and stop the child.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.IdentifyProduct;

internal class J1939BusProductIdentifierActor : ProdComActorBase
{
    /// <summary>
    /// Set on each request; the non-null promise holds only after the first one.
    /// </summary>
    private IActorRef replyTo = null!;
    private readonly IActorRef productIdentifierActor;
    private IProtocol? protocol;

    private readonly CompositionProgress compositionProgress;

    public J1939BusProductIdentifierActor()
    {
        compositionProgress = new CompositionProgress();
        productIdentifierActor = Context.CreateActor<J1939ProductIdentifierActor>();
        Become(Idle);
    }

    private void Idle()
    {
        Receive<J1939BusIdentifyProductMessage>(Handle);
    }

    private void Busy()
    {
        Receive<IdentifyProductErrorMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            var errorMessage = new BusIdentifyProductErrorMessage(message.Exception, message.Progress);
            replyTo.Tell(errorMessage);
            Context.Parent.Tell(errorMessage);

            productIdentifierActor.Tell(PoisonPill.Instance);
        });

        Receive<J1939IdentifyProductProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Each progress message carries the whole composite, not just the child's latest step.
            replyTo.Tell(new J1939BusIdentifyProductProgressMessage(compositionProgress, protocol!,message.Result));
        });

        Receive<J1939IdentifyProductCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            HandleCompletedMessage(message);
        });
    }

    private void HandleCompletedMessage(J1939IdentifyProductCompletedMessage message)
    {
        // An unfinished composite leaves the actor Busy and sends nothing.
        if (!compositionProgress.Status.IsFinished())
        {
            return;
        }

        var productIdentifyCompletedMessage = new J1939BusIdentifyProductCompletedMessage(compositionProgress, protocol!);
        replyTo.Tell(productIdentifyCompletedMessage);
        Context.Parent.Tell(productIdentifyCompletedMessage);

        Become(Idle);
    }

    private void Handle(J1939BusIdentifyProductMessage message)
    {
        replyTo = message.ReplyTo;
        // Null when the request has no connection information; the messages below still pass it
        // on.
        protocol = message.ConnectionInformation?.Protocol;

        replyTo.Tell(new J1939BusIdentifyProductProgressMessage(EmptyProgress.Instance, protocol!, null));

        Become(Busy);

        compositionProgress.AddProgress(productIdentifierActor, EmptyProgress.Instance);

        // Naming this actor as reply target lets Sender identify the child in the progress
        // updates.
        productIdentifierActor.Tell(new J1939IdentifyProductMessage(message.Connection, message.MessengerCoordinatorActor, Context.Self));
    }
}
