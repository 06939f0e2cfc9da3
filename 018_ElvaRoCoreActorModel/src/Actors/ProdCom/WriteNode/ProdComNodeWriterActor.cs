/*
 * Runs one node write across several adapter actors and passes each adapter's own result straight
 * to the observer, without combining progress. Idle takes a ProdComWriteNodeMessage, sends an
 * AdapterWriteNodeMessage to each adapter and enters Busy with the adapters, observer and product
 * information. On an error or a completion, every adapter is first told to update its nodes with
 * that product information. The observer is then failed or completed and the parent notified. Only
 * a completion returns the actor to Idle.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Adapter.WriteNode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.WriteNode;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.WriteNode;

internal class ProdComNodeWriterActor : ProdComExecutorActorBase<IWriteNodeResult>
{
    public ProdComNodeWriterActor() : base()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<ProdComWriteNodeMessage>(HandleWriteNode);
    }

    private void Busy(IReadOnlyList<IActorRef> adapterActors, IObserver<IWriteNodeResult> observer, IProductInformation productInformation)
    {
        Receive<ErroredMessage>(message =>
        {
            // Metadata is refreshed on the error path as well, before the observer is failed.
            UpdateNodeMetadata(adapterActors, productInformation);
            observer.OnError(message.Exception);
            Context.Parent.Tell(message);
        });

        Receive<AdapterWriteNodeProgressMessage>(message =>
        {
            //Map IProgress to Progress
            message.WriteNodeResult.Progress = message.Progress.Value;
            // Each progress message is forwarded as soon as it arrives, so with several adapters
            // the observer sees their results interleaved.
            observer.OnNext(message.WriteNodeResult);
        });

        Receive<AdapterWriteNodeCompletedMessage>(message =>
        {
            UpdateNodeMetadata(adapterActors, productInformation);
            observer.OnCompleted();
            // A new message carrying only the progress, rather than the received message, is
            // passed to the parent.
            AdapterWriteNodeCompletedMessage adapterWriteNodeCompletedMessage = new(message.Progress);
            Context.Parent.Tell(adapterWriteNodeCompletedMessage);
            // The first completion ends the operation; later completions from other adapters
            // arrive while Idle, where no handler matches them.
            Become(() => Idle());
        });
    }

    /// <summary>
    /// Sends one metadata-update message per adapter and waits for no reply.
    /// </summary>
    private static void UpdateNodeMetadata(IReadOnlyList<IActorRef> adapterActors, IProductInformation productInformation)
    {
        foreach (var adapterActor in adapterActors)
        {
            AdapterUpdateNodesWithMetadataInformationMessage adapterUpdateNodesWithMetadataInformationMessage = new(productInformation);
            adapterActor.Tell(adapterUpdateNodesWithMetadataInformationMessage);
        }
    }

    private void HandleWriteNode(ProdComWriteNodeMessage message)
    {
        foreach (var adapterActor in message.AdapterActors)
        {
            // Context.Self is passed as the reply target so that adapter progress and completion
            // return here.
            AdapterWriteNodeMessage adapterWriteNodeMessage = new(Context.Self, message.PartnerId, message.WriteNodeInput, message.ProductInformation);
            adapterActor.Tell(adapterWriteNodeMessage);
        }
        // Switching after the sends is enough, because adapter replies are processed only after
        // this handler returns.
        Become(() => Busy(message.AdapterActors, message.Observer, message.ProductInformation));
    }
}
