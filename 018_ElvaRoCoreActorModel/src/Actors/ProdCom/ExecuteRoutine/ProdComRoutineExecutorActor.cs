/*
 * Fans a routine execution request out to each adapter actor of a product and merges their replies
 * into one observer stream. Idle accepts a request, switches to a Busy behavior bound to that
 * request's observer and adapter count, then tells every adapter to run the routine with this
 * actor as reply target. In Busy, a CompositionProgress keyed by sender combines per-adapter
 * progress. Progress replies push intermediate results to the observer. Once completion or error
 * replies make the combined status finished or errored, the observer is completed or failed, the
 * parent is told, and the actor returns to Idle.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ExecuteRoutine;

/// <summary>
/// Executes SOVD routine (Start/Stop) for all devices of a given product.
/// </summary>
internal class ProdComRoutineExecutorActor : ProdComExecutorActorBase<IExecuteRoutineResult>
{
    public ProdComRoutineExecutorActor() => Become(Idle);

    private void Idle() => Receive<ProdComExecuteRoutineMessage>(OnExecuteRoutine);
    
    private void Busy(IObserver<IExecuteRoutineResult> observer, int adapterCount)
    {
        // A fresh tracker is built each time Busy is entered, sized to this request; for example,
        // three adapters give CompositionProgress(3).
        var compositionProgress = new CompositionProgress(adapterCount);

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, ErroredProgress.Instance);
            // Only a combined Errored status fails the observer and notifies the parent.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);
                Context.Parent.Tell(message);
                Become(Idle);
            }
        });

        Receive<AdapterExecuteRoutineProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            // The adapter's value and response code are taken from this reply, while Progress is
            // the combined value across all adapters.
            var currentResult = new ExecuteRoutineResult
            {
                Progress = compositionProgress.Value,
                Value = message.Value?.Value,
                ResponseCode = message.Value?.ResponseCode,
                Error = message.Error
            };
            observer.OnNext(currentResult);
        });

        Receive<AdapterExecuteRoutineCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            if (compositionProgress.Status.IsFinished())
            {
                // The final result carries only the combined progress, with no adapter value.
                var currentResult = new ExecuteRoutineResult
                {
                    Progress = compositionProgress.Value
                };
                observer.OnNext(currentResult);

                // The completion message carries the progress from the last adapter reply, not the
                // combined value.
                var completedMessage = new ProdComExecuteRoutineCompletedMessage(message.Progress);
                observer.OnCompleted();
                Context.Parent.Tell(completedMessage);
                Become(Idle);
            }
        });
    }

    private void OnExecuteRoutine(ProdComExecuteRoutineMessage message)
    {
        // Becoming Busy before sending ensures every adapter reply, which arrives as a later
        // message, is handled by Busy.
        Become(() => Busy(message.Observer, message.AdapterActors.Count));

        foreach (var adapterActor in message.AdapterActors)
        {
            var adapterMessage = new AdapterExecuteRoutineMessage(
                Self,
                message.ProductInformation,
                message.PartnerId,
                message.RoutineCode,
                message.Pcmd,
                message.NodeId, 
                message.Value, 
                message.RequiresManualStop, 
                message.CancellationToken);

            adapterActor.Tell(adapterMessage);

        }
    }
}
