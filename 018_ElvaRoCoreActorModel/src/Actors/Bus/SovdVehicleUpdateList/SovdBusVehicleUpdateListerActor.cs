/*
 * Fetches a vehicle's available update packages from the SOVD service and streams the outcome back
 * as actor messages. On start the actor enters Idle, where each list request gets an initial
 * progress message, then one progress message per package carrying that package, then a completed
 * message sent to the requester and, when different, to the parent. Any exception goes to
 * HandleError with the mapper, requester, self and parent.
 */
using Akka.Actor;
using System;
using System.Linq;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateList;
using ElvaRo.Core.Interfaces.Results;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleUpdateList
{
    internal class SovdBusVehicleUpdateListerActor : ProdComActorBase
    {
        private readonly ISovdService sovdService;
        private readonly IMapperService mapperService;

        public SovdBusVehicleUpdateListerActor(ISovdService sovdService, IMapperService mapperService)
        {
            this.sovdService = sovdService;
            this.mapperService = mapperService;
        }

        protected override void PreStart()
        {
            // Switches to the Idle behaviour, which registers the handler for list requests.
            Become(Idle);
        }

        void Idle()
        {
            ReceiveAsync<SovdBusVehicleUpdateListMessage>(async message =>
            {
                var progress = new SingleProgress();
                var replyTo = message.ReplyTo;
                // Parent and self are captured before the await, because the continuation runs
                // with ConfigureAwait(false) and may leave the actor's context, where Context is
                // not usable.
                var parent = Context.Parent;
                var self = Context.Self;
                try
                {
                    // Just send that we have got the message (with progress)
                    replyTo.Tell(new SovdBusVehicleUpdateListProgressMessage(progress));
                    var result = await sovdService.GetAvailableUpdatePackagesAsync(message.Connection).ConfigureAwait(false);
                    progress.UpdateProgress(100);
                    // Report each package found as a progress message
                    foreach (var package in result ?? Enumerable.Empty<Core.ValueObjects.VehicleUpdateAggregate.IUpdatePackage>())
                    {
                        IVehicleUpdateListResult listResult = new VehicleUpdateListResult()
                        {
                            UpdatePackage = package
                        };
                        replyTo.Tell(new SovdBusVehicleUpdateListProgressMessage(progress, listResult));
                    }
                    progress.MarkAsCompleted();
                    var completeMessage = new SovdBusVehicleUpdateListCompletedMessage(progress);
                    replyTo.Tell(completeMessage);
                    // The parent gets a copy too, skipped when it is the requester so it is not
                    // told twice.
                    if (replyTo != parent)
                    {
                        parent.Tell(completeMessage);
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex, mapperService, replyTo, self, parent);
                }
            });
        }
    }
}
