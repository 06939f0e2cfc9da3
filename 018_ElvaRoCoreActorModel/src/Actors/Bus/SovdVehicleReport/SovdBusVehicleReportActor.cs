/*
 * Produces a vehicle report for each SovdBusVehicleReportMessage. It sends an initial progress
 * message to ReplyTo, then awaits the service for report info on the message's connection. Next it
 * sends a 100% progress message whose result wraps that info, and finally a completed message,
 * which is also forwarded to the parent unless the parent is the requester. Exceptions from the
 * sends or the report call go to the base class's HandleError with the reply target, self and
 * parent captured at the start.
 */
using Akka.Actor;
using System;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleReport;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleReport;

internal class SovdBusVehicleReportActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;

    public SovdBusVehicleReportActor(ISovdService sovdService, IMapperService mapperService)
    {
        this.sovdService = sovdService;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        // Idle is the only behavior set here, so all report requests go through its single
        // handler.
        Become(() => Idle());
    }

    private void Idle()
    {
        ReceiveAsync<SovdBusVehicleReportMessage>(async message =>
        {
            // Create a progress object
            SingleProgress progress = new SingleProgress();

            // Store message info locally because it may be null at the exception
            var replyTo = message.ReplyTo;
            // These are captured before the await so the catch block works with the same parent
            // and self values taken when the message arrived.
            var parent = Context.Parent;
            var self = Self;

            try
            {
                // Send the initial progress
                replyTo.Tell(new SovdBusVehicleReportProgressMessage(progress));

                // Do something
                IVehicleReportInfo result = await this.sovdService.GenerateVehicleReportAsync(message.Connection)
                                                                  .ConfigureAwait(false);

                // 100% progress
                progress.UpdateProgress(100);

                // Send the final progress
                IVehicleReportResult vehicleReportResult = new VehicleReportResult
                {
                    VehicleReportInfo = result,
                };
                // The report info reaches the requester only through this progress message; the
                // completed message below carries no result.
                replyTo.Tell(new SovdBusVehicleReportProgressMessage(progress, vehicleReportResult));

                // Mark the final progress as completed
                progress.MarkAsCompleted();

                // Tell the sender the actor is done
                var completedMessage = new SovdBusVehicleReportCompletedMessage(progress);
                replyTo.Tell(completedMessage);

                // Tell the parent
                if (replyTo != parent)
                {
                    // Skipped when the requester is the parent, so the parent does not receive the
                    // completed message twice.
                    parent.Tell(completedMessage);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, mapperService, replyTo, self, parent);
            }
        });
    }
}
