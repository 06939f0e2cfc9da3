/*
 * Pushes vehicle-update files over SOVD for each incoming message and reports progress to the
 * requester. It first sends an initial progress message. It then updates one SingleProgress from
 * each streamed service result and sends a progress message per result. Completion goes to the
 * requester, and also to the parent when they differ. Any exception is passed to HandleError
 * together with the requester, self and parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdatePushFiles;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleUpdatePushFiles;

internal class SovdBusVehicleUpdatePushFilesExecutorActor(
    ISovdService sovdService,
    IMapperService mapperService) : ProdComActorBase
{
    private readonly ISovdService sovdService = sovdService;
    private readonly IMapperService mapperService = mapperService;

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<SovdBusVehicleUpdatePushFilesMessage>(async message =>
        {
            SingleProgress singleProgress = new();
            var replyTo = message.ReplyTo;
            // Parent and Self are captured before awaiting because ConfigureAwait(false) can
            // resume off the actor's context, where Context is unavailable.
            var parent = Context.Parent;
            var self = Context.Self;
            try
            {
                replyTo.Tell(new SovdBusVehicleUpdatePushFilesProgressMessage(singleProgress));
                await foreach (var result in sovdService.PushVehicleUpdateFilesAsync(
                    message.Connection, message.Files).ConfigureAwait(false))
                {
                    singleProgress.UpdateProgress(result.Progress);
                    replyTo.Tell(new SovdBusVehicleUpdatePushFilesProgressMessage(singleProgress, result));
                }
                singleProgress.MarkAsCompleted();
                var completedMessage = new SovdBusVehicleUpdatePushFilesCompletedMessage(singleProgress);
                replyTo.Tell(completedMessage);
                // When the requester is the parent, this check keeps the parent from receiving the
                // completion twice.
                if (!ReferenceEquals(replyTo, parent))
                {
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
