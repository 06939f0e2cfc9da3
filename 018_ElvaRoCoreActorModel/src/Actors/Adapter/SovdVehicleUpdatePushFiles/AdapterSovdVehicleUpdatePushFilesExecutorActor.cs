/*
 * Forwards a SOVD vehicle update push-files request to the SOVD bus actor and relays what that bus
 * reports back. Idle takes the request, picks the bus, creates a fresh progress object and
 * switches to Busy bound to the requester. Busy turns the bus's progress, completion and error
 * messages into adapter-level replies. Progress goes only to the requester, while completion and
 * errors also go to the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleUpdatePushFiles;

internal class AdapterSovdVehicleUpdatePushFilesExecutorActor(ILogService logService) : ProdComActorBase
{
    private readonly ILogService logService = logService;
    private SingleProgress? compositionProgress;

    #region Actor lifecycle methods

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    #endregion

    #region Private methods

    private void Idle()
    {
        Receive<AdapterSovdVehicleUpdatePushFilesMessage>(message =>
        {
            try
            {
                // The result is null when BusActors is null. When no SOVD entry exists, it is a
                // default pair whose Value is null, so the check below covers both cases.
                var busActorKeyValue = message.BusActors?.FirstOrDefault(kv => kv.Key.ProtocolType == ProtocolType.Sovd);

                if (busActorKeyValue == null || busActorKeyValue.Value.Value == null)
                {
                    // A separate errored progress is built here because compositionProgress has
                    // not been created for this request.
                    var erroredProgress = new SingleProgress();
                    erroredProgress.MarkAsErrored();
                    var errorMessage = new ErroredMessage(new AdapterNotSupportedException("SOVD bus not found."), erroredProgress);
                    message.ReplyTo.Tell(errorMessage);
                    Context.Parent.Tell(errorMessage);
                    return;
                }

                // Created before switching so the Busy handlers can dereference it with the
                // null-forgiving operator.
                compositionProgress = new SingleProgress();
                // Busy keeps only bus replies, so another push request is not handled while this
                // behavior is active.
                Become(() => Busy(message.ReplyTo));

                busActorKeyValue.Value.Value.Tell(new SovdBusVehicleUpdatePushFilesMessage(
                    Self,
                    message.Files,
                    message.ProductInformation));
            }
            catch (Exception exception)
            {
                // Failures during lookup or sending are passed to the base class's HandleError
                // with requester, self and parent.
                HandleError(exception, null, message.ReplyTo, Self, Context.Parent);
            }
        });
    }

    private void Busy(IActorRef replyTo)
    {
        Receive<SovdBusVehicleUpdatePushFilesProgressMessage>(message =>
        {
            // Copies the bus-level progress value into this adapter's single progress before
            // wrapping it for the requester.
            compositionProgress!.UpdateProgress(message.Progress.Value);
            replyTo.Tell(new AdapterSovdVehicleUpdatePushFilesProgressMessage(compositionProgress, message.Value));
        });

        Receive<SovdBusVehicleUpdatePushFilesCompletedMessage>(message =>
        {
            compositionProgress!.MarkAsCompleted();
            var completedMessage = new AdapterSovdVehicleUpdatePushFilesCompletedMessage(compositionProgress);
            replyTo.Tell(completedMessage);
            Context.Parent.Tell(completedMessage);
        });

        Receive<ErroredMessage>(message =>
        {
            compositionProgress!.MarkAsErrored();
            // The bus's error message is relayed as the same instance rather than rewrapped.
            replyTo.Tell(message);
            Context.Parent.Tell(message);
        });
    }

    #endregion
}
