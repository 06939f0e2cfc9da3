/*
 * Applies a broadcast on/off setting and a list of node ids to every bus actor running J1587, and
 * combines their completions. A set request moves the actor from Idle to Busy, which holds the
 * requester. Each matching bus gets one command that names this actor as its reply target. Errors
 * and interim progress from a bus are passed straight to the requester. Completions are merged
 * into a CompositionProgress, which decides when the whole operation is done.
 */
using Akka.Actor;
using Akka.DependencyInjection;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SetBroadcast;

internal class AdapterBroadcastSetterActor : ProdComActorBase
{
    private static readonly List<ProtocolType> supportedProtocols = [ProtocolType.J1587];
    /// <summary>
    /// Created in HandleSetBroadcast, so it is reset for each new request.
    /// </summary>
    private Domain.CompositionProgress compositionProgress = null!; // Assigned when AdapterSetBroadcastMessage is received.

    public AdapterBroadcastSetterActor()
    {
        Become(Idle);
    }

    private void Idle()
    {
        Receive<AdapterSetBroadcastMessage>(HandleSetBroadcast);
    }

    private void Busy(IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            // The error keeps the bus's own progress rather than the composite's.
            var erroredMessage = new ErroredMessage(message.Exception, message.Progress);

            replyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);
        });

        Receive<BusSetBroadcastProgressMessage>(message =>
        {
            // Interim progress is forwarded unchanged, so the requester sees the reporting bus's
            // progress and not the combined one.
            replyTo.Tell(new AdapterSetBroadcastProgressMessage(message.Progress, message.Error));
        });

        Receive<BusSetBroadcastCompletedMessage>(message =>
        {
            // The replying bus is identified by Sender and marked in the composite.
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (!compositionProgress.Status.IsFinished())
            {
                replyTo.Tell(new AdapterSetBroadcastProgressMessage(compositionProgress));
                return;
            }

            var completedMessage = new AdapterSetBroadcastCompletedMessage(compositionProgress);

            replyTo.Tell(completedMessage);
            Context.Parent.Tell(completedMessage);
        });
    }

    private void HandleSetBroadcast(AdapterSetBroadcastMessage message)
    {
        // Entering Busy first means no new set request is handled during this run.
        Become(() => Busy(message.ReplyTo));


        var busActors = message.BusActors
            .Where(ba => supportedProtocols.Contains(ba.Key.ProtocolType))
            .ToList();

        // Built before the empty check, so with no J1587 bus its size is zero.
        compositionProgress = new Domain.CompositionProgress(busActors.Count);

        if (busActors.Any() == false)
        {
            var erroredMessage = new ErroredMessage(
                new SupportedProtocolsNotFoundException(supportedProtocols),
                Domain.EmptyProgress.Instance);

            message.ReplyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);

            return;
        }

        foreach (var busActor in busActors)
        {
            var busSetBroadcastMessage = new BusSetBroadcastMessage(
                Self,
                message.EnableBroadcast,
                message.NodeIds
            );

            busActor.Value.Tell(busSetBroadcastMessage);
        }
    }
}
