/*
 * Asks each adapter actor in the request to put one node into normal mode, merges their progress
 * reports, and streams the merged value to the caller's observer. Idle handles only the request.
 * ProcessMessage switches to Busy, whose handlers replace Idle's, then sends one
 * AdapterSetNodeNormalModeMessage per adapter. Once the merged status is finished, the observer
 * completes and the parent gets a completed message; an error goes to both instead.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SetNodeNormalMode;

internal class ProdComNodeNormalModeSetter
    : ProdComExecutorActorBase<ISetNodeNormalModeResult>
{
    public ProdComNodeNormalModeSetter()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComSetNodeNormalModeMessage>(ProcessMessage);
    }

    private void Busy(IObserver<ISetNodeNormalModeResult> observer)
    {
        // Progress state is created on each Busy entry, so a request merges only its own adapters'
        // reports.
        var progress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            progress.MarkAsErrored();
            // Nothing is reported unless marking actually leaves the status as Errored.
            if (progress.Status != Interfaces.ProgressStatus.Errored) { return; }
            observer.OnError(message.Exception);
            Parent.Tell(message);
        });

        Receive<AdapterSetNodeNormalModeProgressMessage>(message =>
        {
            progress.UpdateProgress(Sender, message.Progress);

            // Only the merged progress value is passed on; the result's Error is left unset here.
            var result = new SetNodeNormalModeResult
            {
                Progress = progress.Value
            };
            observer.OnNext(result);
        });

        Receive<AdapterSetNodeNormalModeCompletedMessage>(message =>
        {
            progress.UpdateProgress(Sender, message.Progress);
            // Returns until the merged status counts as finished, so early completions are
            // recorded silently.
            if (!progress.Status.IsFinished()) { return; }

            var result = new SetNodeNormalModeResult
            {
                Progress = progress.Value
            };
            observer.OnNext(result);

            // The completed message carries the whole merged progress object, not just its value.
            var executedMessage = new ProdComSetNodeNormalModeMessageCompletedMessage(progress);
            observer.OnCompleted();
            Parent.Tell(executedMessage);
        });
    }

    private void ProcessMessage(ProdComSetNodeNormalModeMessage message)
    {
        Become(() => Busy(message.Observer));
        foreach (var adapterActor in message.AdapterActors)
        {
            // Each adapter gets the single NodeId, and Self as the reply address.
            var submessage = new AdapterSetNodeNormalModeMessage(Self, message.NodeId);
            adapterActor.Tell(submessage);
        }
    }
}
