/*
 * Pushes a set of files for a vehicle update through several adapter actors and reports their
 * merged results to one observer. The push request switches the actor from Idle to Busy and hands
 * the files and product information to each adapter. Busy's handlers share one CompositionProgress
 * that records each adapter's progress and decides when the observer ends.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleUpdatePushFiles;

internal class ProdComSovdVehicleUpdatePushFilesExecutorActor : ProdComExecutorActorBase<IFilePushResult>
{
    public ProdComSovdVehicleUpdatePushFilesExecutorActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComSovdVehicleUpdatePushFilesMessage>(message =>
        {
            Become(() => Busy(message.Observer));

            foreach (var adapterActor in message.AdapterActors)
            {
                adapterActor.Tell(new AdapterSovdVehicleUpdatePushFilesMessage(Self, null, message.Files, message.ProductInformation));
            }
        });
    }

    private void Busy(IObserver<IFilePushResult> observer)
    {
        var compositionProgress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                // The exception goes to the observer as is, and the same error message goes to the
                // parent with this actor as sender.
                observer.OnError(message.Exception!);
                Context.Parent.Tell(message, Self);
            }
        });

        Receive<AdapterSovdVehicleUpdatePushFilesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            if (message.Value != null)
            {
                observer.OnNext(message.Value);
            }
        });

        Receive<AdapterSovdVehicleUpdatePushFilesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // One adapter's completion ends nothing unless the combined status reports finished.
            // Only then does the observer complete and the parent receive the CompositionProgress
            // in the completed message.
            if (compositionProgress.Status.IsFinished())
            {
                observer.OnCompleted();
                Context.Parent.Tell(new ProdComSovdVehicleUpdatePushFilesCompletedMessage(compositionProgress), Self);
            }
        });
    }
}
