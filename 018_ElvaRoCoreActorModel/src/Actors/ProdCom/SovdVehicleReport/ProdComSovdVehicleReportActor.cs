/*
 * Fans one vehicle report request out to a set of adapter actors and merges their replies into one
 * observer. The actor starts in Idle. The request switches it to Busy with the request's observer,
 * and each listed adapter then gets an adapter request naming this actor as its first argument. In
 * Busy, a CompositionProgress shared by the three handlers tracks replies per sender and decides
 * when the observer ends and the parent is told.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleReport;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleReport;

internal class ProdComSovdVehicleReportActor : ProdComExecutorActorBase<IVehicleReportResult>
{
    public ProdComSovdVehicleReportActor()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComSovdVehicleReportMessage>(message =>
        {
            Become(() => Busy(message.Observer));

            foreach (var adapterActor in message.AdapterActors)
            {
                adapterActor.Tell(new AdapterSovdVehicleReportMessage(Self, null, message.ProductInformation));
            }
        });
    }

    private void Busy(IObserver<IVehicleReportResult> observer)
    {
        // Created each time Busy is installed and captured by the handlers below, so progress from
        // all adapters builds up in one object.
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

        Receive<AdapterSovdVehicleReportProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            if (message.Value != null)
            {
                observer.OnNext(message.Value);
            }
        });

        Receive<AdapterSovdVehicleReportCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            if (compositionProgress.Status.IsFinished())
            {
                observer.OnCompleted();
                Context.Parent.Tell(new ProdComSovdVehicleReportCompletedMessage(compositionProgress), Self);
            }
        });
    }
}
