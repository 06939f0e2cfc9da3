/*
 * Runs one vehicle update execution, identified by an update package id, across a set of adapter
 * actors and relays their results to a single observer. Idle accepts only the execute request.
 * Busy holds the request's observer and a CompositionProgress shared by its handlers, which
 * collect per-adapter progress, forward values, and end the observer with either an error or
 * completion.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateExecute;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleUpdateExecute;

internal class ProdComSovdVehicleUpdateExecutorActor : ProdComExecutorActorBase<IVehicleUpdateExecuteResult>
{
    public ProdComSovdVehicleUpdateExecutorActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComSovdVehicleUpdateExecuteMessage>(message =>
        {
            // Become replaces Idle's handlers, so a second execute request arriving while busy is
            // not matched by any Busy handler.
            Become(() => Busy(message.Observer));

            foreach (var adapterActor in message.AdapterActors)
            {
                adapterActor.Tell(new AdapterSovdVehicleUpdateExecuteMessage(Self, null, message.UpdatePackageId, message.ProductInformation));
            }
        });
    }

    private void Busy(IObserver<IVehicleUpdateExecuteResult> observer)
    {
        var compositionProgress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();
            // The error reaches the observer and the parent only if the combined status reads
            // Errored after marking, and the parent receives the original ErroredMessage
            // unchanged.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception!);
                Context.Parent.Tell(message, Self);
            }
        });

        Receive<AdapterSovdVehicleUpdateExecuteProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            if (message.Value != null)
            {
                observer.OnNext(message.Value);
            }
        });

        Receive<AdapterSovdVehicleUpdateExecuteCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status.IsFinished())
            {
                observer.OnCompleted();
                Context.Parent.Tell(new ProdComSovdVehicleUpdateExecuteCompletedMessage(compositionProgress), Self);
            }
        });
    }
}
