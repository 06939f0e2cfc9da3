/*
 * Relays one request to run a vehicle update to the bus actor registered for the SOVD protocol,
 * then relays that bus actor's progress, completion and error messages back to the requester. The
 * actor starts in Idle. An accepted request creates a fresh progress object and switches to Busy,
 * which holds the requester's reference. Progress goes only to the requester, while completion and
 * errors also go to the parent.
 */
using System;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateExecute;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleUpdateExecute
{
    internal class AdapterSovdVehicleUpdateExecutorActor : ProdComActorBase
    {
        private readonly ILogService logService;
        /// <summary>
        /// Replaced by a new SingleProgress for each accepted request, then updated by the Busy
        /// handlers.
        /// </summary>
        private SingleProgress compositionProgress;

        public AdapterSovdVehicleUpdateExecutorActor(ILogService logService)
        {
            this.logService = logService;
        }

        protected override void PreStart()
        {
            // Become swaps in the whole handler set instead of stacking it.
            Become(() => Idle());
        }

        private void Idle()
        {
            Receive<AdapterSovdVehicleUpdateExecuteMessage>(message =>
            {
                try
                {
                    // A null BusActors gives null here. If no key is SOVD, FirstOrDefault returns
                    // the default pair, whose Value is null, so both cases take the error branch.
                    var busActor = message.BusActors?.FirstOrDefault(kv => kv.Key.ProtocolType == ProtocolType.Sovd);
                    if (busActor == null || busActor.Value.Value == null)
                    {
                        // The errored progress is local, so the field is left as it was. The actor
                        // stays in Idle.
                        var _compositionProgress = new SingleProgress();
                        _compositionProgress.MarkAsErrored();

                        var error = new ErroredMessage(new AdapterNotSupportedException("SOVD bus not found."), _compositionProgress);
                        message.ReplyTo.Tell(error);
                        Context.Parent.Tell(error);
                        return;
                    }

                    compositionProgress = new SingleProgress();
                    // The Busy handlers replace the Idle ones, so another execute request is not
                    // matched while Busy. The requester is captured in the closure.
                    Become(() => Busy(message.ReplyTo));
                    // Passing Self makes the bus actor report back here, so that the Busy handlers
                    // see its replies.
                    busActor.Value.Value.Tell(new SovdBusVehicleUpdateExecuteMessage(Self, message.UpdatePackageId, message.ProductInformation));
                }
                catch (Exception ex)
                {
                    HandleError(ex, null, message.ReplyTo, Self, Context.Parent);
                }
            });
        }

        private void Busy(IActorRef replyTo)
        {
            Receive<SovdBusVehicleUpdateExecuteProgressMessage>(message =>
            {
                // Only the requester sees progress, with the bus message's Value passed along
                // unchanged.
                compositionProgress.UpdateProgress(message.Progress.Value);
                replyTo.Tell(new AdapterSovdVehicleUpdateExecuteProgressMessage(compositionProgress, message.Value));
            });

            Receive<SovdBusVehicleUpdateExecuteCompletedMessage>(message =>
            {
                compositionProgress.MarkAsCompleted();
                var completedMessage = new AdapterSovdVehicleUpdateExecuteCompletedMessage(compositionProgress);
                replyTo.Tell(completedMessage);
                // The parent is told of completion and errors, but not of progress.
                Context.Parent.Tell(completedMessage);
            });

            Receive<ErroredMessage>(message =>
            {
                compositionProgress.MarkAsErrored();
                replyTo.Tell(message);
                Context.Parent.Tell(message);
            });
        }
    }
}
