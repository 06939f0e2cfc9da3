/*
 * Sends a session pump request with its duration to each adapter actor listed in the request, and
 * relays merged adapter progress to the caller's observer. It tells the parent when the run
 * finishes or fails. Idle accepts only the request. ProcessMessage switches to Busy before
 * sending, so replies meet Busy's handlers and fresh progress state.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SessionPump;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteSessionPump;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SessionPump;

internal class ProdComSessionPumpExecutorActor
    : ProdComExecutorActorBase<IExecuteSessionPumpResult>
{
    public ProdComSessionPumpExecutorActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComExecuteSessionPumpMessage>(ProcessMessage);
    }

    private void Busy(IObserver<IExecuteSessionPumpResult> observer)
    {
        var progress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            progress.MarkAsErrored();
            // Marking may leave the status at something other than Errored; in that case nothing
            // is reported.
            if (progress.Status != Interfaces.ProgressStatus.Errored) { return; }
            observer.OnError(message.Exception);
            Parent.Tell(message);
        });

        Receive<AdapterExecuteSessionPumpProgressMessage>(message =>
        {
            // Records this adapter's progress under its Sender, then emits the merged value
            // together with this adapter's error.
            progress.UpdateProgress(Sender, message.Progress);

            var result = new ExecuteSessionPumpResult
            {
                Progress = progress.Value,
                Error = message.Error
            };
            observer.OnNext(result);
        });

        Receive<AdapterExecuteSessionPumpCompletedMessage>(message =>
        {
            progress.UpdateProgress(Sender, message.Progress);
            // Returns until the merged status is finished, so partial completions produce no
            // result.
            if (!progress.Status.IsFinished()) { return; }

            var result = new ExecuteSessionPumpResult
            {
                Progress = progress.Value,
            };
            observer.OnNext(result);

            // The parent's message carries the progress from this last adapter message, while the
            // observer received the merged value.
            var executedMessage = new ProdComExecuteSessionPumpCompletedMessage(message.Progress);
            // Completion follows the last OnNext, since observers take no values after
            // OnCompleted.
            observer.OnCompleted();
            Parent.Tell(executedMessage);
        });
    }

    private void ProcessMessage(ProdComExecuteSessionPumpMessage message)
    {
        Become(() => Busy(message.Observer));
        foreach (var adapterActor in message.AdapterActors)
        {
            var submessage = new AdapterExecuteSessionPumpMessage(Self, message.Duration);
                adapterActor.Tell(submessage);
        }
    }
}
