/*
 * Gathers the list of available vehicle updates from a set of adapter actors and streams the
 * merged results to one observer. A list request moves the actor from Idle to Busy and sends each
 * adapter its own list request. Busy then keeps a CompositionProgress shared by its handlers to
 * combine progress by sender, pass on each non-null value, and signal the observer and parent on
 * error or completion.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateList;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleUpdateList;

internal class ProdComSovdVehicleUpdateListerActor : ProdComExecutorActorBase<IVehicleUpdateListResult>
{
    public ProdComSovdVehicleUpdateListerActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComSovdVehicleUpdateListMessage>(message =>
        {
            Become(() => Busy(message.Observer));

            // With an empty adapter collection nothing is sent, so no replies arrive and the actor
            // stays in Busy.
            foreach (var adapterActor in message.AdapterActors)
            {
                adapterActor.Tell(new AdapterSovdVehicleUpdateListMessage(Self, null, message.ProductInformation));
            }
        });
    }

    private void Busy(IObserver<IVehicleUpdateListResult> observer)
    {
        var compositionProgress = new CompositionProgress();

        Receive<ErroredMessage>(message =>
        {
            compositionProgress.MarkAsErrored();
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception!);
                Context.Parent.Tell(message, Self);
            }
        });

        Receive<AdapterSovdVehicleUpdateListProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            // Progress replies without a value still update the composition but emit nothing to
            // the observer.
            if (message.Value != null)
            {
                observer.OnNext(message.Value);
            }
        });

        Receive<AdapterSovdVehicleUpdateListCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status.IsFinished())
            {
                observer.OnCompleted();
                Context.Parent.Tell(new ProdComSovdVehicleUpdateListCompletedMessage(compositionProgress), Self);
            }
        });
    }
}
