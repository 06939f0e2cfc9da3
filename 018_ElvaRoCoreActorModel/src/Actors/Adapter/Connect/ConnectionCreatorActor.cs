/*
 * Sends one connect request out to several per-bus actors and merges their replies into a single
 * combined progress for the requester. On a connect request, the actor counts the buses to
 * connect. It then switches to a busy behavior that holds that count and the requester. Next it
 * sends each bus actor a protocol-specific connect message naming this actor as the reply target.
 * While busy, it records each bus's progress by sender and collects the bus actors that finished
 * connecting. It forwards either interim progress or a final completed or errored message, then
 * returns to idle.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

internal class ConnectionCreatorActor : ProdComActorBase
{
    public ConnectionCreatorActor()
    {
        Become(Idle);
    }

    private void Idle() =>
        Receive<CreateConnectionsMessage>(CreateConnectionsMessageReceived);

    /// <summary>
    /// Each entry into Busy creates a fresh progress object and bus list captured by these
    /// handlers, so nothing carries over from an earlier request; Busy registers no handler for
    /// connect requests.
    /// </summary>
    private void Busy(IActorRef replyTo, int numberOfBuses)
    {
        // Sized to the buses asked to connect, so the combined status finishes only once each of
        // them has completed or errored.
        var compositionProgress = new CompositionProgress(numberOfBuses);
        var busActors = new List<KeyValuePair<IConnectionInformation, IActorRef>>();

        Receive<BusConnectProgressMessage>(message =>
        {
            // Progress is keyed by Sender, which is the bus actor, since each connect message
            // names this actor as reply target; interim bus progress is recorded here but not
            // forwarded to the requester.
            compositionProgress.UpdateProgress(Sender, message.Progress);
        });

        Receive<CanBusConnectCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Only buses that completed are added, so errored buses never appear in the final
            // list.
            busActors.Add(
                KeyValuePair.Create<IConnectionInformation, IActorRef>(
                    message.ConnectionInformation,
                    message.BusActor));

            // Example with two buses: the first completion leaves the status unfinished and yields
            // a progress message; the second finishes it, and the completed message carries both
            // bus pairs.
            if (compositionProgress.Status.IsFinished())
            {
                replyTo.Tell(
                    new CreateConnectionsCompletedMessage(compositionProgress,
                        busActors));
                Become(Idle);
            }
            else
            {
                replyTo.Tell(new CreateConnectionsProgressMessage(compositionProgress));
            }
        });

        // Handled the same way as the CAN completion, for SOVD buses.
        Receive<SovdBusConnectCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            busActors.Add(
                KeyValuePair.Create<IConnectionInformation, IActorRef>(
                    message.ConnectionInformation,
                    message.BusActor));

            if (compositionProgress.Status.IsFinished())
            {
                replyTo.Tell(
                    new CreateConnectionsCompletedMessage(compositionProgress,
                        busActors));
                Become(Idle);
            }
            else
            {
                replyTo.Tell(new CreateConnectionsProgressMessage(compositionProgress));
            }
        });

        Receive<ErroredMessage>(message =>
       {
           compositionProgress.UpdateProgress(Sender, message.Progress);
           // The combined status turns Errored only when every bus errored; a last bus that
           // errors after others completed finishes the connect with the completed buses.
           if (compositionProgress.Status == ProgressStatus.Errored)
           {
               // Carries the exception from the bus whose error made the combined status Errored.
               replyTo.Tell(new ErroredMessage(message.Exception,
                   compositionProgress));
               Become(Idle);
           }
           else if (compositionProgress.Status.IsFinished())
           {
               replyTo.Tell(
                   new CreateConnectionsCompletedMessage(compositionProgress,
                       busActors));
               Become(Idle);
           }
           else
           {
               replyTo.Tell(new CreateConnectionsProgressMessage(compositionProgress));
           }
       });
    }

    /// <summary>
    /// Chooses the connect message by the runtime type of the connection information; only the ISO
    /// 15765 message gets the DoIP capability flag, the SOVD message gets no adapter, and any other
    /// type throws.
    /// </summary>
    private IMessage CreateBusConnectMessage(IAdapter adapter,
        IConnectionInformation connectionInformation, IActorRef replyTo,
        bool hasDoipCapability) =>
        connectionInformation switch
        {
            IIso15765CanConnectionInformation information => new
                Iso15765BusConnectMessage(adapter, information, hasDoipCapability, replyTo),
            IJ1587ConnectionInformation information => new
                J1587BusConnectMessage(adapter, information, replyTo),
            IJ1939ConnectionInformation information => new
                J1939BusConnectMessage(adapter, information, replyTo),
            ISovdConnectionInformation information => new
                SovdBusConnectMessage(information, replyTo),
            _ => throw new ArgumentOutOfRangeException(
                nameof(connectionInformation))
        };

    private void CreateConnectionsMessageReceived(
        CreateConnectionsMessage message)
    {
        // ISO 13400 entries are neither counted nor sent a connect message, so the count matches
        // the number of bus replies that Busy waits for.
        var numberOfBuses = message.BusConnectionActors.Count(connectionActor =>
            connectionActor.Key is not IIso13400ConnectionInformation);
        Become(() => Busy(message.ReplyTo, numberOfBuses));
        // ToList builds every message before any is sent, so an unsupported connection type throws
        // before any bus actor is told.
        foreach (var (ActorRef, BusConnectMessage) in message.BusConnectionActors
                     .Where(connectionActorDictionary =>
                         connectionActorDictionary.Key is not
                             IIso13400ConnectionInformation)
                     .Select(bca => (ActorRef: bca.Value,
                         BusConnectMessage: CreateBusConnectMessage(
                             message.Adapter,
                             bca.Key, Self,
                             message.HasDoipCapability)))
                     .ToList())
        {
            ActorRef.Tell(BusConnectMessage);
        }

        // The requester receives an empty progress right away, before any bus has replied.
        message.ReplyTo.Tell(
            new CreateConnectionsProgressMessage(EmptyProgress.Instance));
    }
}
