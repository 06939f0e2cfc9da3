/*
 * Asks each adapter actor in a request for the product power state and relays their merged
 * progress to the caller's observer. The Become in the constructor makes Idle the starting
 * behaviour. A request switches to Busy with a fresh CompositionProgress keyed by sender, where
 * progress reports become results carrying the power state. A combined finished or errored status
 * ends the job for both the observer and the parent actor.
 */
using System;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ReadProductPowerState;

internal class ProdComProductPowerStateReaderActor : ProdComExecutorActorBase<IProductPowerStateResult>
{
    public ProdComProductPowerStateReaderActor()
    {
        Become(Idle);
    }

    private void Idle()
    {
        Receive<ProdComReadProductPowerStateMessage>(HandleReadProductPowerState);
    }

    private void Busy(IObserver<IProductPowerStateResult> observer)
    {
        // Created per request, so progress from an earlier read does not carry into this one.
        var compositionProgress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();

            // The error is passed on only if the combined status is Errored after marking.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);
                Context.Parent.Tell(message);
            }
        });

        Receive<Messages.Adapter.ReadProductPowerState.AdapterReadProductPowerStateProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            var result = new ProductPowerStateResult
            {
                Progress = compositionProgress.Value,
                ProductPowerState = message.Value?.ProductPowerState
            };

            observer.OnNext(result);
        });

        Receive<Messages.Adapter.ReadProductPowerState.AdapterReadProductPowerStateCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // One adapter finishing is not enough; the final result, OnCompleted and parent notice
            // wait for the combined status.
            if (compositionProgress.Status.IsFinished())
            {
                var result = new ProductPowerStateResult
                {
                    Progress = compositionProgress.Value
                };

                observer.OnNext(result);

                var completedMessage = new ProdComReadProductPowerStateCompletedMessage(compositionProgress);

                observer.OnCompleted();

                Context.Parent.Tell(completedMessage);
            }
        });
    }

    private void HandleReadProductPowerState(ProdComReadProductPowerStateMessage message)
    {
        // Switching first ensures adapter replies, sent back to Context.Self, reach the Busy
        // handlers.
        Become(() => Busy(message.Observer));

        message.AdapterActors.ForEach(adapter =>
        {
            adapter.Tell(new Messages.Adapter.ReadProductPowerState.AdapterReadProductPowerStateMessage(Context.Self, null));
        });
    }
}
