/*
 * Runs one DoIP node listing as a chain of Become behaviors. On a list request it spawns connector
 * and child lister actors, plus an entity requester when asked, and may first read the entity's IP
 * address. It then connects, lets the child list nodes over that connection, and disconnects. Each
 * phase closes over the shared CompositionProgress and the reply target, while the connection and
 * the disconnector live in fields used across phases. Child reports update their slot and are
 * relayed to the requester; cancels and errors before disconnecting go to a shared teardown.
 */
using System.Diagnostics.CodeAnalysis;

using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Actors.Bus.Connect;
using ElvaRo.Core.ActorModel.Actors.Bus.Disconnect;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.Disconnect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

/// <summary>
/// Represents an actor responsible for listing nodes on a data diagnostic production bus.
/// </summary>
internal class Iso13400BusNodeListerActor : ProdComActorBase
{
    /// <summary>
    /// Set only when the connector reports completion and null before that, so teardown sends a
    /// disconnect only once a connection exists.
    /// </summary>
    private IConnection? connection;

    private readonly ILogService logService;
    /// <summary>
    /// Created once with this actor rather than per request and added to each request's progress;
    /// HandleDisconnection stops it with a PoisonPill.
    /// </summary>
    private readonly IActorRef disconnectorActor = Context.CreateActor<BusDisconnectorActor<IConnection>>();

    /// <summary>
    /// Initializes a new instance of the <see cref="Iso13400BusNodeListerActor"/> class.
    /// </summary>
    public Iso13400BusNodeListerActor([DisallowNull] ILogService logService)
    {
        // Fails fast with ArgumentNullException so the handlers can log without null checks.
        ArgumentNullException.ThrowIfNull(logService);
        this.logService = logService;
    }

    /// <inheritdoc/>
    protected override void PreStart()
    {
        // Idle is the starting behavior; until it is set, no message type has a handler.
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<Iso13400BusListNodesMessage>(message =>
        {
            logService.Debug("Start Listing DoIP nodes");
            // Holds one progress entry per involved actor, seeded with EmptyProgress and keyed by
            // actor reference, so later updates from Sender land on that actor's entry.
            var compositionProgress = new CompositionProgress();
            var busIso13400BusConnectorActor = Context.CreateActor<Iso13400BusConnectorActor>();
            var nodeListerChildActor = Context.CreateActor<Iso13400BusNodeListerChildActor>();

            compositionProgress.AddProgress(busIso13400BusConnectorActor, EmptyProgress.Instance);
            compositionProgress.AddProgress(nodeListerChildActor, EmptyProgress.Instance);
            // The disconnector gets an entry now, so its disconnect report at the end has an entry
            // to update.
            compositionProgress.AddProgress(disconnectorActor, EmptyProgress.Instance);

            // With entity requesting on, the IP comes from a DoIP readout; otherwise the request's
            // own connection information is used directly.
            if (message.ShouldRequestDoipEntity)
            {
                var busDoipEntityRequesterActor = Context.CreateActor<BusDoipEntityRequesterActor>();
                compositionProgress.AddProgress(busDoipEntityRequesterActor, EmptyProgress.Instance);

                Become(() => RequestingDoipEntity(
                    compositionProgress,
                    message.ReplyTo,
                    busDoipEntityRequesterActor,
                    busIso13400BusConnectorActor,
                    nodeListerChildActor,
                    message));

                // Flags None sends the request without extra entity-request options, and the
                // requester reports back to Self.
                var requestMessage = new BusRequestDoipEntityMessage(
                    message.Adapter,
                    new ValueObjects.AdapterAggregate.Vocom2.DoipEntityRequestProperties { Flags = ValueObjects.AdapterAggregate.Vocom2.EntityRequestProperty.None },
                    Self);

                busDoipEntityRequesterActor.Tell(requestMessage);
                // The requester gets an initial combined progress right away, before any child has
                // reported.
                message.ReplyTo.Tell(new BusListNodesProgressMessage((IProgress)compositionProgress));
            }
            else
            {
                // No DoipEntity request needed, proceed to connect directly
                message.ReplyTo.Tell(new BusListNodesProgressMessage(compositionProgress));

                Become(() => Connecting(
                    compositionProgress,
                    busIso13400BusConnectorActor,
                    nodeListerChildActor,
                    message));

                // On this path the caller must supply Adapter and ConnectionInformation; the
                // null-forgiving operators assume both are set.
                busIso13400BusConnectorActor.Tell(new Iso13400BusConnectMessage(
                    message.Adapter!,
                    message.ConnectionInformation!,
                    Self));
            }
        });
    }

    private void RequestingDoipEntity(
        CompositionProgress compositionProgress,
        IActorRef replyTo,
        IActorRef doipEntityRequesterActor,
        IActorRef busIso13400connectorActor,
        IActorRef nodeListerActor,
        Iso13400BusListNodesMessage requesterMessage)
    {
        // Captured by the handlers below and reset to empty each time this behavior is entered;
        // the last non-blank IP reported wins.
        string ipAddressFromReadout = string.Empty;

        Receive<BusRequestDoipEntityProgressMessage>(message =>
        {
            // Context.Sender is the entity requester here, so this updates that actor's entry.
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            if (!string.IsNullOrWhiteSpace(message.Value?.Ip))
            {
                // Store Ip address
                ipAddressFromReadout = message.Value.Ip;
            }

            replyTo.Tell(new BusListNodesProgressMessage((IProgress)compositionProgress));
        });

        Receive<BusRequestDoipEntityCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);

            replyTo.Tell(new BusListNodesProgressMessage((IProgress)compositionProgress));
            // The requester has finished once it reports completion, so it is stopped before
            // moving on.
            doipEntityRequesterActor.Tell(PoisonPill.Instance);
            // Proceed to connecting
            if (string.IsNullOrWhiteSpace(ipAddressFromReadout))
            {
                // A completed readout that never carried an IP means no entity answered; the error
                // goes to replyTo and the actor stays in this behavior.
                NoNodesWereFoundException exception = new("NO DoIP entity present");
                logService.Error(exception.CreateReport());
                replyTo.Tell(new ErroredMessage(exception, compositionProgress));
                return;
            }

            //Inform parent actors IP address is discovered
            Context.Parent.Tell(new Iso13400BusIpAddressDiscoveredMessage(ipAddressFromReadout));

            // Only the IP comes from the readout; connection mode, Ethernet and connectivity
            // settings are copied from the original request's connection information.
            Iso13400ConnectionInformation connectionInformation = new()
            {
                IpAddress = ipAddressFromReadout,
                ConnectionMode = requesterMessage.ConnectionInformation?.ConnectionMode,
                Ethernet = requesterMessage.ConnectionInformation.Ethernet,
                InternetConnectivity = requesterMessage.ConnectionInformation.InternetConnectivity,
            };

            Become(() => Connecting(
                    compositionProgress,
                    busIso13400connectorActor,
                    nodeListerActor,
                    requesterMessage));

            busIso13400connectorActor.Tell(new Iso13400BusConnectMessage(
                     requesterMessage.Adapter!,
                     connectionInformation!,
                     Self));
        });

        // Cancel is forwarded to the requester so it can stop its own work, while the connector
        // and lister, which have not started, are simply stopped.
        Receive<CancelMessage>(message =>
        {
            doipEntityRequesterActor.Tell(message);
            busIso13400connectorActor.Tell(PoisonPill.Instance);
            nodeListerActor.Tell(PoisonPill.Instance);
            HandleDisconnection();
        });

        RegisterErrorMessage(compositionProgress, replyTo);
    }

    private void Connecting(
    CompositionProgress compositionProgress,
    IActorRef connectorActor,
    IActorRef childNodeListerActor,
    Iso13400BusListNodesMessage requesterMessage)
    {
        Receive<CanBusConnectCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Context.Sender, message.Progress);
            requesterMessage.ReplyTo.Tell(new BusListNodesProgressMessage((IProgress)compositionProgress));
            // Stored in the field so the ListingNodes completion and HandleDisconnection can still
            // reach it after this behavior is replaced.
            connection = message.Connection;

            Become(() => ListingNodes(
                compositionProgress,
                requesterMessage.ReplyTo,
                childNodeListerActor));
            // The child gets the live connection and the requested node ids with entity requesting
            // off, and reports to this actor; the connection information passed is the request's
            // original one, not the one built from a discovered IP.
            childNodeListerActor.Tell(
                new Iso13400BusListNodesMessage(
                    Context.Self,
                    requesterMessage.ConnectionInformation,
                    connection,
                    requesterMessage.NodeIds,
                    shouldRequestDoipEntity: false));
        });

        // The connector gets the cancel so it can abort its attempt; the idle child lister is
        // stopped outright.
        Receive<CancelMessage>(message =>
        {
            connectorActor.Tell(message);
            childNodeListerActor.Tell(PoisonPill.Instance);
            HandleDisconnection();
        });

        RegisterErrorMessage(compositionProgress, requesterMessage.ReplyTo);
    }

    private void ListingNodes(CompositionProgress compositionProgress, IActorRef replyTo, IActorRef childNodeListerActor)
    {
        Receive<BusListNodesProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // Unlike the other relays, this keeps the child's Value so listed node data reaches
            // the requester together with the combined progress.
            BusListNodesProgressMessage progressMessage = new BusListNodesProgressMessage((IProgress)compositionProgress, message.Value);

            replyTo.Tell(progressMessage);
        });

        Receive<CompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new BusListNodesProgressMessage((IProgress)compositionProgress));
            Become(() => Disconnecting(replyTo, compositionProgress));

            // The normal path sends a disconnect without poisoning the disconnector, unlike
            // HandleDisconnection.
            disconnectorActor.Tell(new BusDisconnectMessage<IConnection>(connection!, Self));
        });

        Receive<CancelMessage>(message =>
        {
            childNodeListerActor.Tell(message);
            HandleDisconnection();
        });

        RegisterErrorMessage(compositionProgress, replyTo);
    }

    private void Disconnecting(IActorRef replyTo, CompositionProgress compositionProgress)
    {
        Receive<BusDisconnectCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // The completed message goes out only once the combined status reports finished;
            // otherwise this report just updates the disconnector's entry and nothing is sent.
            if (compositionProgress.Status.IsFinished())
            {
                compositionProgress.MarkAsCompleted();

                var listNodesResponse = new BusListNodesCompletedMessage(compositionProgress);
                replyTo.Tell(listNodesResponse);

                // Inform parent actor if not force send
                if (!Context.Parent.Equals(replyTo))
                {
                    // Skipped when the parent is the reply target, so the parent never receives
                    // the same result twice.
                    Context.Parent.Tell(listNodesResponse);
                }
            }
        });
    }

    /// <summary>
    /// Registers the progress message.
    /// </summary>
    private void RegisterProgressMessage(CompositionProgress compositionProgress, IActorRef replyTo)
    {
        // Catch-all for any progress message type: it updates the sender's entry and relays the
        // combined progress without a value.
        Receive<ProgressMessageBase>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message!.Progress);
            replyTo.Tell(new BusListNodesProgressMessage((IProgress)compositionProgress));
        });
    }

    /// <summary>
    /// Registers the error message.
    /// </summary>
    private void RegisterErrorMessage(CompositionProgress compositionProgress, IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            // The composite is marked errored before it is attached, so receivers see the failed
            // state alongside the exception.
            compositionProgress.MarkAsErrored();

            var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);

            HandleDisconnection();

            // Reply Errored message to sender
            replyTo.Tell(erroredMessage);

            // Reply message to parent actor if not force send
            if (!Context.Parent.Equals(replyTo))
            {
                Context.Parent.Tell(erroredMessage);
            }
        });
    }

    /// <summary>
    /// Shared teardown for cancel and error paths; it does not change behavior, so the actor keeps
    /// its current handlers afterwards.
    /// </summary>
    private void HandleDisconnection()
    {
        // In case of a disconnection is needed due errors we can disconnect fast no matter de connection state
        if (connection is not null)
        {
            // Sent before the PoisonPill; both come from this actor, so Akka delivers them in
            // order and the disconnect is processed before the disconnector stops.
            disconnectorActor.Tell(new BusDisconnectMessage<IConnection>(connection, Self));
        }

        // Delegate termination
        disconnectorActor.Tell(PoisonPill.Instance);
    }
}
