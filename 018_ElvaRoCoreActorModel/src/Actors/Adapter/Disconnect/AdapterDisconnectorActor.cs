using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Disconnect;
using ElvaRo.Core.ActorModel.Messages.Bus.Disconnect;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using IAdapter = ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter;


namespace ElvaRo.Core.ActorModel.Actors.Adapter.Disconnect;

/// <summary>
/// Actor that manages the disconnection of adapters and their associated bus components 
/// from the system.
/// </summary>
/// <remarks>The <see cref="AdapterDisconnectorActor"/>  coordinates the disconnection
///  process by switching into a disconnecting state and sending disconnect messages
///  to associated bus actors. It tracks progress and handles completion or errors  during the
///  disconnection process. This actor is part of a larger system for managing adapters
///  and bus-level connections.  It reports progress and the final outcome to the requester
///  and to its parent.</remarks>
internal class AdapterDisconnectorActor : ProdComActorBase
{
    protected override void PreStart()
    {
        Become(() => Connected());
    }

    private void Connected()
    {
        Receive<AdapterDisconnectMessage>(message =>
            {
                // Progress is sized by the number of bus actors. With an empty map nothing is sent
                // to any bus, so no completion or error is ever reported.
                var compositionProgress =
                    new CompositionProgress(message.BusActors.Count);

                // From now on only bus replies are handled, so a second AdapterDisconnectMessage
                // is not processed while a disconnect is running.
                Become(() => Disconnecting(message.ReplyTo,
                    message.Adapter,
                    compositionProgress));

                foreach (var keyValuePair in message.BusActors)
                {
                    // Each bus gets a message whose generic type matches its connection kind,
                    // keyed by its connection information.
                    keyValuePair.Value.Tell(CreateBusDisconnectMessage(keyValuePair.Key));
                }
            }
        );
    }

    private void Disconnecting(IActorRef replyTo
        , IAdapter adapter, CompositionProgress compositionProgress)
    {
        Receive<BusDisconnectProgressMessage>(message =>
            {
                // Sender tells the composition which bus this progress belongs to, so repeated
                // updates from one bus replace its earlier value.
                compositionProgress.UpdateProgress(Sender, message.Progress);
                replyTo.Tell(new AdapterDisconnectProgressMessage(compositionProgress));
            }
        );

        Receive<BusDisconnectCompletedMessage>(message =>
            {
                compositionProgress.UpdateProgress(Sender, message.Progress);
                // Only the reply that finishes every bus leads to disposing the adapter and
                // reporting completion. Earlier completions count as progress.
                if (compositionProgress.Status.IsFinished()) //we are done
                {
                    adapter?.Dispose();
                    var finishedMessage =
                        new AdapterDisconnectCompletedMessage(compositionProgress);
                    
                    replyTo.Tell(finishedMessage);

                    //send message to parent, so it can stop the actor
                    Context.Parent.Tell(finishedMessage);
                }
                else
                {
                    replyTo.Tell(new AdapterDisconnectProgressMessage(compositionProgress));
                }
            }
        );

        Receive<ErroredMessage>(message =>
            {
                compositionProgress.UpdateProgress(Sender, message.Progress);

                // An error still counts toward the overall total. The final message carries only
                // the exception of the bus that reported last.
                if (compositionProgress.Status.IsFinished()) //we are done
                {
                    var finishedMessage =
                        new ErroredMessage(message.Exception, compositionProgress);

                    replyTo.Tell(finishedMessage);

                    //send message to parent, so it can stop the actor
                    Context.Parent.Tell(finishedMessage);
                }
                else
                {
                    replyTo.Tell(new AdapterDisconnectProgressMessage(compositionProgress));
                }
            }
        );
    }

    private IMessage CreateBusDisconnectMessage(IConnectionInformation connectionInformation)
    {
        // Self is the reply target, so the bus replies come back to this actor's Disconnecting
        // handlers.
        return connectionInformation is ISovdConnectionInformation ?
            new BusDisconnectMessage<ISovdConnection>(Self) :
            new BusDisconnectMessage<IConnection>(Self);
    }
}
