/*
 * Forwards a SOVD vehicle report request with its product information to the SOVD bus actor and
 * relays the bus's responses back. Idle looks up the bus by the Sovd protocol type. When none is
 * found, it answers the requester and the parent at once with an errored message whose progress is
 * marked as failed. Otherwise it stores a new progress tracker in the field, moves to Busy bound
 * to the requester, and asks the bus for the report, passing Self as the address for replies.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleReport;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleReport;

internal class AdapterSovdVehicleReportActor : ProdComActorBase
{
    private readonly ILogService logService;
    private SingleProgress? compositionProgress;

    public AdapterSovdVehicleReportActor(ILogService logService)
    {
        this.logService = logService;
    }

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        this.Receive<AdapterSovdVehicleReportMessage>(message =>
        {
            try
            {
                var busActor = message.BusActors?.FirstOrDefault(kv => kv.Key.ProtocolType == Core.ValueObjects.ArchitectureAggregate.ProtocolType.Sovd).Value;

                if (busActor == null)
                {
                    var compositionProgress = new SingleProgress();
                    compositionProgress.MarkAsErrored();

                    var erroredMessage = new ErroredMessage(new Core.Exceptions.AdapterNotSupportedException("SOVD bus not found."), compositionProgress);

                    message.ReplyTo.Tell(erroredMessage);
                    Context.Parent.Tell(erroredMessage);

                    return;
                }

                // Set before entering Busy, whose handlers dereference the field with ! and so
                // rely on it being assigned here.
                compositionProgress = new SingleProgress();

                Become(() => Busy(message.ReplyTo));

                busActor.Tell(new SovdBusVehicleReportMessage(Self, message.ProductInformation));
            }
            catch (Exception ex)
            {
                HandleError(ex, null, message.ReplyTo, this.Self, Context.Parent);
            }
        });
    }

    private void Busy(IActorRef replyTo)
    {
        // Each bus progress value updates the shared tracker, and the tracker plus the bus
        // message's Value go to the requester only; the parent hears just completion or errors.
        Receive<SovdBusVehicleReportProgressMessage>(message =>
        {
            compositionProgress!.UpdateProgress(message.Progress.Value);

            replyTo.Tell(new AdapterSovdVehicleReportProgressMessage(compositionProgress, message.Value));
        });

        Receive<SovdBusVehicleReportCompletedMessage>(message =>
        {
            compositionProgress!.MarkAsCompleted();

            var completedMessage = new AdapterSovdVehicleReportCompletedMessage(compositionProgress);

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
