/*
 * Runs a timed session pump across every bus actor whose protocol is ISO 15765 and reports the
 * combined outcome. An execute request moves the actor from Idle to Busy, which remembers the
 * requester. Each matching bus actor gets one pump command with this actor as the reply target, so
 * later bus replies identify their bus through Sender. One shared CompositionProgress sized to the
 * bus count gathers those replies. Progress goes to the requester, while the final completion or
 * error goes to both the requester and the parent.
 */
using Akka.Actor;
using Akka.DependencyInjection;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SessionPump;
using ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SessionPump;

internal class AdapterSessionPumpExecutorActor : ProdComActorBase
{
    /// <summary>
    /// Only buses whose protocol appears in this list take part in a pump run.
    /// </summary>
    private static readonly List<ProtocolType> supportedProtocols = [ProtocolType.Iso15765];
    /// <summary>
    /// Set in HandleExecuteSessionPump before any bus command goes out, so the Busy handlers can
    /// rely on it.
    /// </summary>
    private CompositionProgress compositionProgress = null!;

    public AdapterSessionPumpExecutorActor()
    {
        Become(Idle);
    }

    private void Idle()
    {
        Receive<AdapterExecuteSessionPumpMessage>(HandleExecuteSessionPump);
    }

    /// <summary>
    /// Handlers for bus replies, with replyTo captured from the request that started this run.
    /// </summary>
    private void Busy(IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();

            // The error is passed on only when the composite status has become Errored after
            // marking.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);

                replyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
            }
        });

        Receive<BusExecuteSessionPumpProgressMessage>(message =>
        {
            // Sender is the bus actor that replied, so its progress is recorded under that bus.
            compositionProgress.UpdateProgress(Sender, message.Progress);

            replyTo.Tell(new AdapterExecuteSessionPumpProgressMessage(compositionProgress, message.Error));
        });

        Receive<BusExecuteSessionPumpCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // Completion is sent once the composite reports a finished status. Until then each bus
            // completion goes out as a plain progress update with no error.
            if (compositionProgress.Status.IsFinished())
            {
                var completedMessage = new AdapterExecuteSessionPumpCompletedMessage(compositionProgress);

                replyTo.Tell(completedMessage);
                Context.Parent.Tell(completedMessage);
            }
            else
            {
                replyTo.Tell(new AdapterExecuteSessionPumpProgressMessage(compositionProgress, null));
            }
        });
    }

    private void HandleExecuteSessionPump(AdapterExecuteSessionPumpMessage message)
    {
        // Switching first means further execute requests are not handled while this run is active.
        Become(() => Busy(message.ReplyTo));


        var busActors = message.BusActors
            .Where(ba => supportedProtocols.Contains(ba.Key.ProtocolType))
            .ToList();

        // With no ISO 15765 bus, nothing is sent and the failure carries the shared empty progress
        // instance.
        if (busActors.Any() == false)
        {
            var erroredMessage = new ErroredMessage(
                new SupportedProtocolsNotFoundException(supportedProtocols),
                Domain.EmptyProgress.Instance);

            message.ReplyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);

            return;
        }

        // One slot per matching bus, so two matching buses give a composite of size 2.
        compositionProgress = new CompositionProgress(busActors.Count);

        foreach (var busActor in busActors)
        {
            var busExecuteProtocolSessionPump = new BusExecuteSessionPumpMessage(
                Self,
                message.Duration,
                null);

            busActor.Value.Tell(busExecuteProtocolSessionPump);
        }
    }
}
