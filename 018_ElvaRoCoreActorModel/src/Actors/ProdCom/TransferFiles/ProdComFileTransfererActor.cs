/*
 * Runs one file transfer across several adapter actors and reports their combined progress to a
 * single observer. Idle accepts a ProdComTranferFilesMessage, switches to Busy and sends one
 * AdapterTransferFilesMessage to each adapter, naming itself as the reply target. In Busy, each
 * adapter's progress is stored by sender in one CompositionProgress, and the merged value goes to
 * the observer. The observer is completed and the parent notified only when the combined status
 * counts as finished; errors reach both the observer and the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.TransferFiles;
using ElvaRo.Core.ActorModel.Messages.ProdCom.TransferFiles;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.TransferFiles;

internal class ProdComFileTransfererActor : ProdComExecutorActorBase<IFileTransferResult>
{
    public ProdComFileTransfererActor() : base()
    {
        // Sets the starting behavior, so only transfer requests are handled at first.
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComTranferFilesMessage>(HandleTransferFiles);
    }

    private void Busy(IObserver<IFileTransferResult> observer)
    {
        // A fresh instance for each Busy call, captured by the handlers below, so no progress
        // carries over from an earlier transfer.
        CompositionProgress compositionProgress = new();

        Receive<ErroredMessage>(message =>
        {
            // The error is first recorded in the combined state; the observer and parent hear of
            // it only if the resulting status reads Errored.
            compositionProgress.MarkAsErrored();
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                observer.OnError(message.Exception);
                Context.Parent.Tell(message);
            }
        });

        Receive<AdapterTransferFilesProgressMessage>(message =>
        {
            // Keyed by Sender, so reports from different adapters are kept apart and merged rather
            // than overwriting each other.
            compositionProgress.UpdateProgress(Sender, message.Progress);
            FileTransferResult transferFilesResult = new()
            {
                Progress = compositionProgress.Value
            };
            observer.OnNext(transferFilesResult);
        });

        Receive<AdapterTransferFilesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // A completion that does not finish the combined status only updates the stored
            // progress, and nothing is sent.
            if (compositionProgress.Status.IsFinished())
            {
                FileTransferResult transferFilesResult = new()
                {
                    Progress = compositionProgress.Value
                };
                observer.OnNext(transferFilesResult);
                // Carries the whole CompositionProgress to the parent, not just its value.
                ProdComTransferFilesCompletedMessage prodComTransferFilesCompletedMessage = new(compositionProgress);
                observer.OnCompleted();
                Context.Parent.Tell(prodComTransferFilesCompletedMessage);
            }
        });
    }

    private void HandleTransferFiles(ProdComTranferFilesMessage message)
    {
        Become(() => Busy(message.Observer));
        foreach (var adapterActor in message.AdapterActors)
        {
            // Self is passed so that each adapter sends its progress, completion and error
            // messages back to this actor.
            AdapterTransferFilesMessage adapterReadFileMessage = new(Self, message.NodeId, message.Path, message.FileInformationList);
            adapterActor.Tell(adapterReadFileMessage);
        }
    }
}
