/*
 * Bridges a request to set the SOVD well-known factory onto the SOVD bus actor and relays the
 * bus's progress, completion and error messages back. The actor starts in Idle. There it picks the
 * bus whose key has the Sovd protocol type, creates a fresh progress tracker in the shared field,
 * switches to Busy bound to the requester, and forwards the config URL and product information to
 * the bus. In Busy, progress updates go only to the requester, while completion and errors go to
 * both the requester and the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdSetWellKnownFactory;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdSetWellKnownFactory;

internal class AdapterSovdWellKnownFactorySetterActor : ProdComActorBase
{
    private readonly ILogService logService;
    private SingleProgress? compositionProgress;

    public AdapterSovdWellKnownFactorySetterActor(ILogService logService)
    {
        this.logService = logService;
    }

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        this.Receive<AdapterSovdSetWellKnownFactoryMessage>(message =>
        {
            try
            {
                // If BusActors is null, or no key has the Sovd protocol type, FirstOrDefault
                // yields a default pair whose Value is null, so busActor ends up null in either
                // case.
                var busActor = message.BusActors?.FirstOrDefault(kv => kv.Key.ProtocolType == Core.ValueObjects.ArchitectureAggregate.ProtocolType.Sovd).Value;

                if (busActor == null)
                {
                    // A local tracker, separate from the field, exists only to carry the errored
                    // state in this reply; the field is left untouched.
                    var compositionProgress = new SingleProgress();
                    compositionProgress.MarkAsErrored();

                    var erroredMessage = new ErroredMessage(new Core.Exceptions.AdapterNotSupportedException("SOVD bus not found."), compositionProgress);

                    message.ReplyTo.Tell(erroredMessage);
                    Context.Parent.Tell(erroredMessage);

                    return;
                }

                // Assigned before entering Busy, whose handlers dereference the field with ! and
                // rely on it being set here.
                compositionProgress = new SingleProgress();

                Become(() => Busy(message.ReplyTo));

                busActor.Tell(new SovdBusSetWellKnownFactoryMessage(Self, message.WellKnownConfigUrl, message.ProductInformation));
            }
            catch (Exception ex)
            {
                HandleError(ex, null, message.ReplyTo, this.Self, Context.Parent);
            }
        });
    }

    private void Busy(IActorRef replyTo)
    {
        Receive<SovdBusSetWellKnownFactoryProgressMessage>(message =>
        {
            compositionProgress!.UpdateProgress(message.Progress.Value);

            replyTo.Tell(new AdapterSovdSetWellKnownFactoryProgressMessage(compositionProgress, message.Value));
        });

        Receive<SovdBusSetWellKnownFactoryCompletedMessage>(message =>
        {
            compositionProgress!.MarkAsCompleted();

            var completedMessage = new AdapterSovdSetWellKnownFactoryCompletedMessage(compositionProgress);

            replyTo.Tell(completedMessage);
            Context.Parent.Tell(completedMessage);
        });

        Receive<ErroredMessage>(message =>
        {
            compositionProgress!.MarkAsErrored();

            replyTo.Tell(message);
            Context.Parent.Tell(message);
        });
    }
}
