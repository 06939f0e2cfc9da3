/*
 * Fans a reset-node request out to every adapter actor named in the message. It merges their
 * progress reports into one value for the requesting observer, and reports completion or error to
 * the parent actor. The actor starts in Idle, where only the request is handled. ProcessMessage
 * switches to Busy, whose handlers replace Idle's, and then sends one AdapterResetNodeMessage per
 * adapter.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ResetNode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ResetNode;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ResetNode;

internal class ProdComNodeResetterActor
    : ProdComExecutorActorBase<IResetNodeResult>
{
    public ProdComNodeResetterActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComResetNodeMessage>(ProcessMessage);
    }

    private void Busy(IObserver<IResetNodeResult> observer)
    {
        // A new CompositionProgress is created each time Busy is entered, so merged progress
        // starts empty for every request.
        var progress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            progress.MarkAsErrored();
            // The error goes to the observer and the parent only when marking leaves the status as
            // Errored; otherwise the message is dropped.
            if (progress.Status != Interfaces.ProgressStatus.Errored) { return; }
            observer.OnError(message.Exception!);
            Parent.Tell(message);
        });

        Receive<AdapterResetNodeProgressMessage>(message =>
        {
            progress.UpdateProgress(Sender, message.Progress);

            var result = new ResetNodeResult
            {
                Progress = progress.Value,
                Error = message.Error
            };
            observer.OnNext(result);
        });

        Receive<AdapterResetNodeCompletedMessage>(message =>
        {
            progress.UpdateProgress(Sender, message.Progress);
            // A completion that leaves the merged status unfinished is only recorded, with nothing
            // sent to the observer.
            if (!progress.Status.IsFinished()) { return; }

            var result = new ResetNodeResult
            {
                Progress = progress.Value
            };
            observer.OnNext(result);

            // Built from the merged progress, the same value the observer gets.
            var executedMessage = new ProdComResetNodeCompletedMessage(progress);
            // The final OnNext has to come first, since an observer takes no values after
            // OnCompleted.
            observer.OnCompleted();
            Parent.Tell(executedMessage);
        });
    }

    private void ProcessMessage(ProdComResetNodeMessage message)
    {
        Become(() => Busy(message.Observer));
        foreach (var adapterActor in message.AdapterActors)
        {
            // Self is passed as the reply address, so adapter replies arrive here and Sender
            // identifies the adapter in Busy.
            var submessage = new AdapterResetNodeMessage(Self, message.ResetType, message.NodeIds);
            adapterActor.Tell(submessage);
        }
    }
}
