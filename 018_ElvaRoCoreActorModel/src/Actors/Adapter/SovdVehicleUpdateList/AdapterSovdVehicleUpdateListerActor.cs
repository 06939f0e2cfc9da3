/*
 * Asks the SOVD bus actor for the list of vehicle updates and relays that bus actor's progress,
 * completion and error messages back to the requester. The actor starts in Idle. A request that
 * finds a SOVD bus actor resets the shared progress object and switches to Busy, keeping the
 * requester's reference. Progress reaches only the requester, while completion and errors reach
 * both the requester and the parent.
 */
using System;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateList;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleUpdateList
{
    internal class AdapterSovdVehicleUpdateListerActor : ProdComActorBase
    {
        private readonly ILogService logService;
        /// <summary>
        /// A new instance is created for each accepted request and is changed only by the Busy
        /// handlers.
        /// </summary>
        private SingleProgress compositionProgress;

        public AdapterSovdVehicleUpdateListerActor(ILogService logService)
        {
            this.logService = logService;
        }

        protected override void PreStart()
        {
            Become(() => Idle());
        }

        private void Idle()
        {
            Receive<AdapterSovdVehicleUpdateListMessage>(message =>
            {
                try
                {
                    // Both a null BusActors and a missing SOVD entry give a pair with a null
                    // Value, and so take the branch below.
                    var busActor = message.BusActors?.FirstOrDefault(kv => kv.Key.ProtocolType == ProtocolType.Sovd);
                    if (busActor == null || busActor.Value.Value == null)
                    {
                        // A separate errored progress is sent, and the actor remains Idle for
                        // later requests.
                        var _compositionProgress = new SingleProgress();
                        _compositionProgress.MarkAsErrored();

                        var error = new ErroredMessage(new AdapterNotSupportedException("SOVD bus not found."), _compositionProgress);
                        message.ReplyTo.Tell(error);
                        Context.Parent.Tell(error);
                        return;
                    }

                    compositionProgress = new SingleProgress();
                    // From the next message on, only the Busy handlers apply, so a further list
                    // request is not matched.
                    Become(() => Busy(message.ReplyTo));
                    // Self is the reply target, so the bus replies come back to the Busy handlers.
                    busActor.Value.Value.Tell(new SovdBusVehicleUpdateListMessage(Self, message.ProductInformation));
                }
                catch (Exception ex)
                {
                    HandleError(ex, null, message.ReplyTo, Self, Context.Parent);
                }
            });
        }

        private void Busy(IActorRef replyTo)
        {
            Receive<SovdBusVehicleUpdateListProgressMessage>(message =>
            {
                // The bus progress is applied to the shared object before that object is sent on
                // to the requester.
                compositionProgress.UpdateProgress(message.Progress.Value);
                replyTo.Tell(new AdapterSovdVehicleUpdateListProgressMessage(compositionProgress, message.Value));
            });

            Receive<SovdBusVehicleUpdateListCompletedMessage>(message =>
            {
                compositionProgress.MarkAsCompleted();
                var completedMessage = new AdapterSovdVehicleUpdateListCompletedMessage(compositionProgress);
                replyTo.Tell(completedMessage);
                Context.Parent.Tell(completedMessage);
            });

            Receive<ErroredMessage>(message =>
            {
                // The bus error message is forwarded as it is, after the local progress is marked
                // as errored.
                compositionProgress.MarkAsErrored();
                replyTo.Tell(message);
                Context.Parent.Tell(message);
            });
        }
    }
}
