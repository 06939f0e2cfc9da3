/*
 * Sends a clear-faults request out to several adapter actors and merges their replies into one
 * observer stream. The actor starts Idle. On a request it sends one AdapterClearFaultsMessage per
 * adapter and switches to Busy. It returns to Idle once every adapter has completed or an error is
 * reported.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ClearFaults;
using ElvaRo.Core.Interfaces.Results;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ClearFaults;

internal class ProdComFaultClearerActor : ProdComExecutorActorBase<IClearFaultResult>
{
    public ProdComFaultClearerActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComClearFaultsMessage>(Executing);
    }

    private void Busy(IObserver<IClearFaultResult> observer, int adapterCount)
    {
        // These are created afresh each time Busy is entered, so progress and completions never
        // carry over between requests.
        var compositionProgress = new CompositionProgress();
        var completedAdapters = new HashSet<IActorRef>();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();

            // The error is forwarded only if the merged status actually became Errored; otherwise
            // the actor stays Busy.
            if (compositionProgress.Status is ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);
                Context.Parent.Tell(message);
                Become(() => Idle());
            }
        });

        // Each interim update is recorded for its sender, and the merged value is pushed to the
        // observer.
        Receive<AdapterClearFaultsProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            var result = new ClearFaultResult
            {
                Progress = compositionProgress.Value,
            };

            observer.OnNext(result);
        });

        Receive<AdapterClearFaultsCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Because this is a set, repeated completions from the same adapter count once.
            completedAdapters.Add(Sender);

            // Both checks are needed: with three adapters, two completions return early even if
            // the merged status reads finished.
            if (completedAdapters.Count < adapterCount || !compositionProgress.Status.IsFinished())
            {
                return;
            }

            var result = new ClearFaultResult
            {
                Progress = compositionProgress.Value,
            };
            observer.OnNext(result);

            // This carries the progress from the last adapter's completion message, not the merged
            // value.
            var completedMessage = new ProdComClearFaultsCompletedMessage(message.Progress);
            Context.Parent.Tell(completedMessage);

            observer.OnCompleted();

            Become(() => Idle());
        });
    }

    private void Executing(ProdComClearFaultsMessage message)
    {
        foreach (var adapterActor in message.AdapterActors)
        {
            adapterActor.Tell(new AdapterClearFaultsMessage(
                Context.Self,
                message.FaultIdentifiers,
                message.NodeIds,
                message.ProductInformation));
        }

        // Busy registers no handler for new clear requests, so only one request runs at a time.
        Become(() => Busy(message.Observer, message.AdapterActors.Count));
    }
}
