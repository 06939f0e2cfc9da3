/*
 * Runs a bus session over a CAN-style connection as a state machine. The states are NotConnected,
 * Connecting, Connected, Idle and Busy. A connect handshake stores the connection, then the actor
 * enters Idle, where each request spawns a protocol-specific worker child chosen by the type of
 * the stored connection information. Long or bus-wide jobs switch to Busy around one working
 * actor, and other requests are stashed until that worker reports back. Returning to Idle replays
 * the stash. WorkingActors, the stash and the node repository are shared across all states, and
 * every worker that finishes or fails is removed from WorkingActors and stopped with a PoisonPill.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System.Diagnostics;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Actors.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.MonitorConnection;
using ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Actors.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.Disconnect;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Actors.Bus;

/// <summary>
/// Generic base for bus actors whose transport is an IConnection. Derived classes supply the
/// protocol-specific request messages through the abstract Create*Message methods, and this class
/// owns the state switching and the choice of worker actor.
/// </summary>
internal abstract class BusCanActorBase<TNode, TNodeId, TConnectionInformation, TNodeCacheRepository>
    : BusActorBase<TNode, TNodeId, TConnectionInformation, IConnection, TNodeCacheRepository>
    where TNode : INode<TNodeId, TConnectionInformation>
    where TNodeId : INodeId
    where TConnectionInformation : IConnectionInformation
    where TNodeCacheRepository : INodeCacheRepository<TNodeId, TNode, TConnectionInformation>
{
    /// <summary>
    /// Child actor created once per bus actor. Monitor-connection requests are forwarded to it
    /// together with the live Connection, and it can be paused and resumed by workers.
    /// </summary>
    private readonly IActorRef connectionMonitorActor;
    /// <summary>
    /// Context captured once the connection is up, so the HardwareNotResponding handler can reach
    /// the parent later. Akka's Context property is only available while a message is being
    /// processed.
    /// </summary>
    private IUntypedActorContext context;

    protected BusCanActorBase(IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {
        connectionMonitorActor = Context.CreateActor<BusConnectionMonitorActor>();

        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);

        // The actor starts in NotConnected; the connect flow later moves it through Connecting and
        // Connected to Idle.
        Become(NotConnected);
    }

    /// <summary>
    /// Taken from the connect-completed message and kept until the next successful connect.
    /// </summary>
    protected bool HasDoipCapability { get; private set; }

    /// <summary>
    /// Behaviour while a connector actor establishes the link. Only the completion and error
    /// replies are handled, and in both cases the connector is stopped with a PoisonPill
    /// afterwards.
    /// </summary>
    protected override void Connecting(IActorRef busConnectorActor)
    {
        Receive<CanBusConnectCompletedMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

            // The state is switched before the message is re-sent to Self, so the second delivery
            // is handled by Connected and not by this handler again.
            Become(Connected);

            UpdateConnection(message.Connection);
            UpdateConnectionInformation((TConnectionInformation)message.ConnectionInformation);
            HasDoipCapability = message.HasDoipCapability;
            // The connector is stopped because its job is done; the stored Connection stays with
            // this actor.
            busConnectorActor.Tell(PoisonPill.Instance);
            // Re-delivering the same message lets Connected finish setup in a separate step, after
            // Connection has been set by UpdateConnection.
            Self.Tell(message);
        });

        Receive<ErroredMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

            // A failed connect drops back to NotConnected and discards the connector.
            Become(NotConnected);

            busConnectorActor.Tell(PoisonPill.Instance);
        });
    }

    /// <summary>
    /// Transitional state between storing the connection and becoming Idle. Any other request
    /// arriving here is stashed, and Idle replays it.
    /// </summary>
    private void Connected()
    {
        Receive<CanBusConnectCompletedMessage>(ProcessConnectCompletedMessage);

        Receive<IMessage>(message =>
        {
            LogService.Debug($"Stashing message: {message.GetType().Name}");
            Stash.Stash();
        });
    }

    private void ProcessConnectCompletedMessage(CanBusConnectCompletedMessage message)
    {
        if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

        // Stored here, while a message is being processed, because the event handler below may run
        // outside message processing.
        context = Context;
        // Subscribed only after the connection is set; the handler unsubscribes itself, so the
        // parent is told at most once per subscription.
        Connection.HardwareNotResponding += Connection_HardwareNotResponding;

        Become(Idle);
    }

    /// <summary>
    /// Main ready state. Each request handler builds a worker and a protocol-specific message from
    /// the current Connection and ConnectionInformation. Errors inside a handler are logged, the
    /// state is reset to Idle, and the error is reported to the request's ReplyTo.
    /// </summary>
    protected virtual void Idle()
    {
        RegisterDisconnectMessage();
        RegisterCacheNodeMessage();
        RegisterMonitorConnectionMessages();

        Receive<BusMonitorConnectionMessage>(message =>
        {
            connectionMonitorActor.Tell(new BusMonitorConnectionMessage(message.Adapter, message.ReplyTo,
                Connection));
        });

        // Metadata updates are accepted in Idle as well as in Busy, so node information can change
        // while a worker runs.
        Receive<BusUpdateNodesWithMetadataInformationMessage>(UpdateNodesWithMetadataInformation);

        Receive<BusListNodesMessageBase<TNodeId, TConnectionInformation, IConnection>>(message =>
        {
            try
            {
                // Handled by the base ListNodes. Failures take the shared catch path, which resets
                // to Idle and replies to ReplyTo.
                ListNodes(message, true);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        Receive<BusListFaultsMessageBase<TNode, TNodeId>>(message =>
        {
            // Fault listing is refused outright while parameter monitoring is active, and the
            // requester gets a ListFaultsNotAllowedWhileMonitoringParametersException.
            if (IsMonitoringParameters())
            {
                HandleError(new ListFaultsNotAllowedWhileMonitoringParametersException(), message.ReplyTo, Self);
                return;
            }

            // If other workers are still running, this call stashes the message and switches to
            // Busy, so the request is retried when the actor later returns to Idle.
            if (!CanBeExecutedInParallel(nameof(BusListFaultsMessageBase<TNode, TNodeId>), message))
                return;

            try
            {
                var faultListerActor = CreateBusFaultListerActor(ConnectionInformation);

                var nodeActors = new Dictionary<TNode, IActorRef>();
                // A vehicle-wide listing occupies the bus: the actor goes Busy on the lister and
                // passes every cached node. A listing for specific NodeIds stays in Idle and
                // passes only the nodes with those ids.
                if (message.IsVehicleListFault)
                {
                    // Become only swaps the handler used for the next message, so the rest of this
                    // handler still runs normally.
                    Become(() => Busy(faultListerActor, message));
                    nodeActors = NodeRepository.GetAll().Select(na => KeyValuePair.Create(na.Node, na.ActorRef))
                        .ToDictionary();
                }
                else
                    nodeActors = NodeRepository.GetByIds(message.NodeIds).Select(na =>
                            KeyValuePair.Create(na.Node, na.ActorRef))
                        .ToDictionary();

                var busListFaultsMessage = CreateBusListFaultsMessage(message.ReplyTo, ConnectionInformation,
                    message.ProductInformation, Connection, message.FaultsFilter, message.ShouldReadExtendedData,
                    message.FaultIdentifiers, message.ShouldReadSnapshot, nodeActors, message.NodeIds);

                // The lister is not added to WorkingActors here. Its Completed or Errored reply
                // still removes and stops it through the handlers below.
                faultListerActor.Tell(busListFaultsMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        Receive<BusClearFaultsMessageBase<TNode, TNodeId, TConnectionInformation, IConnection>>(message =>
        {
            try
            {
                var faultClearerActor = CreateBusFaultClearerActor(ConnectionInformation);
                // Clearing faults always makes the actor Busy on the clearer until it reports
                // back.
                Become(() => Busy(faultClearerActor, message));
                var busClearFaultsMessage = CreateBusClearFaultsMessage(message.ReplyTo, Connection,
                    ConnectionInformation, message.ProductInformation, message.FaultIdentifiers, message?.NodeIds);

                faultClearerActor?.Tell(busClearFaultsMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        Receive<BusExecuteRoutineMessage<TNodeId>>(message =>
        {
            try
            {
                // Resolves the node actor for the single target node. If the lookup throws, the
                // error is logged and reported.
                var nodeActor = NodeRepository.GetById(message.NodeId).ActorRef;

                var busExecuteRoutineMessage = CreateBusExecuteRoutineMessage(nodeActor, Connection,
                    ConnectionInformation, message.ProductInformation, message);

                // The routine executor runs without a change of state, so the actor stays Idle and
                // keeps accepting requests while the routine executes.
                var busRoutineExecutorActor = CreateBusRoutineExecutorActor();

                busRoutineExecutorActor.Tell(busExecuteRoutineMessage);
            }
            catch (Exception exception)
            {
                // Unlike the other handlers, this catch does not call Become(Idle), since the
                // state was never changed.
                LogService.Error(exception.CreateReport());

                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        Receive<BusListParametersMessage>(message =>
        {
            // Declared outside the try so the catch can remove and stop a lister that was already
            // created.
            IActorRef busParameterLister = null;
            try
            {
                busParameterLister = CreateBusParameterLister(ConnectionInformation);

                // The lister is tracked in WorkingActors, so CanBeExecutedInParallel makes later
                // fault listings wait for it.
                WorkingActors.Add(busParameterLister);

                // Only broadcast inputs make the actor Busy. Targeted listings stay in Idle
                // alongside other work.
                if (message.ListParameterInputs.HasBroadcast())
                    Become(() => Busy(busParameterLister, message));

                // Every cached node is passed, keyed as the non-generic INode that the
                // list-parameters message expects.
                var nodeActorMap = NodeRepository.GetAll()
                    .Select(na => KeyValuePair.Create((INode)na.Node, na.ActorRef))
                    .ToDictionary();

                var busListParameterMessage = CreateBusListParametersMessage(message.ReplyTo, Connection,
                    ConnectionInformation, message.ProductInformation, message.PartnerId, message.ListParameterInputs,
                    nodeActorMap, message.DisableDtcControl, message.IgnoreMswPresence);

                busParameterLister.Tell(busListParameterMessage);
            }
            catch (Exception exception)
            {
                // Undoes the tracking above, so a failed start does not leave a stale entry that
                // would keep later requests waiting.
                if (busParameterLister != null)
                {
                    WorkingActors.Remove(busParameterLister);
                    busParameterLister.Tell(PoisonPill.Instance);
                }
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        Receive<BusReadProductPowerStateMessage>(message =>
        {
            try
            {
                var busPowerStateReaderActor = CreateBusPowerStateReader(ConnectionInformation);

                // Busy remembers this message type, so a second power-state request arriving
                // meanwhile is logged and dropped instead of stashed.
                Become(() => Busy(busPowerStateReaderActor, message));

                // A fresh message is built so the worker receives the live Connection together
                // with the original ReplyTo.
                var busExecuteRoutineMessage = new BusReadProductPowerStateMessage(message.ReplyTo, Connection);

                busPowerStateReaderActor.Tell(busExecuteRoutineMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        // Parameter writing is handled by the base WriteParameters, which uses
        // CreateBusParameterWriterActor and CreateBusWriteParametersMessage below.
        Receive<BusWriteParametersMessage>(message => { WriteParameters(message); });

        Receive<BusWriteNodeMessageBase<TNode, TConnectionInformation>>(message =>
        {
            try
            {
                // The write-node message gets the full node list and not actor references.
                var allNodes = NodeRepository.GetAllNodes();
                var busWriteNodeMessage = CreateBusWriteNodeMessage(message.ReplyTo, Connection, message.WriteNodeInput,
                    message.ProductInformation, allNodes, message.PartnerId);

                var nodeWriterActor = CreateBusNodeWriter(ConnectionInformation);

                // The actor becomes Busy only after the message is built, so a failure in building
                // it leaves the state unchanged before the catch resets to Idle.
                Become(() => Busy(nodeWriterActor, message));

                nodeWriterActor.Tell(busWriteNodeMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });

        // Control requests go through the base ControlParameters, using the control overrides
        // below.
        Receive<BusControlParametersMessage<TNode>>(message => { ControlParameters(message); });

        RegisterMonitorParametersMessages();

        // Worker results in Idle come from workers that did not make the actor Busy. They are
        // untracked and stopped.
        Receive<ErroredMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);
            Context.Sender.Tell(PoisonPill.Instance);
        });

        Receive<CompletedMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);
            Context.Sender.Tell(PoisonPill.Instance);
        });

        // This runs each time the actor becomes Idle, so every request stashed in Connected or
        // Busy is replayed in its original order against the Idle handlers.
        if (Stash.NonEmpty)
            LogService.Debug("Unstashing messages");
        Stash.UnstashAll();
    }

    /// <summary>
    /// Exclusive state around one working actor. Only that actor's completion, error, session-pump
    /// or list-nodes reply returns the actor to Idle. Replies from other workers are untracked and
    /// stopped without a state change. Specific handlers are registered before the IMessage
    /// catch-all, since Akka tries handlers in registration order.
    /// </summary>
    protected void Busy(IActorRef workingActor, MessageBase messageType = null)
    {
        RegisterMonitorConnectionMessages();
        RegisterCacheNodeMessage();
        RegisterRemoveNodeFromCacheMessage();

        Receive<BusUpdateNodesWithMetadataInformationMessage>(UpdateNodesWithMetadataInformation);
        Receive<BusExecuteSessionPumpCompletedMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

            // Sender.Equals compares actor references, so a reply from any other worker leaves the
            // actor Busy.
            if (Sender.Equals(workingActor)) Become(Idle);

            Sender.Tell(PoisonPill.Instance);
            LogService.Info("Mark cache as Dirty");
            // A completed session pump marks the node cache dirty, and a completed node listing
            // (below) marks it cached.
            NodeRepository.MarkAsDirty();
        });

        Receive<BusListNodesCompletedMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

            if (Sender.Equals(workingActor)) Become(Idle);

            Sender.Tell(PoisonPill.Instance);
            LogService.Info("Mark cache as Cached");
            NodeRepository.MarkAsCached();
        });

        Receive<ErroredMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

            if (Sender.Equals(workingActor)) Become(Idle);

            Sender.Tell(PoisonPill.Instance);
        });

        Receive<CompletedMessage>(message =>
        {
            if (WorkingActors.Contains(Sender)) WorkingActors.Remove(Sender);

            if (Sender.Equals(workingActor)) Become(Idle);
            Sender.Tell(PoisonPill.Instance);
        });


        // Cancel goes to the current worker, and the actor returns to Idle straight away without
        // waiting for a reply from that worker.
        Receive<CancelMessage>(message =>
        {
            //Forward cancel message to worker actor
            workingActor.Tell(message);
            Become(Idle);
        });

        // Given the working actor, so a disconnect during Busy can also deal with the running
        // worker.
        RegisterDisconnectMessage(workingActor);

        Receive<IMessage>(message =>
        {
            // A repeated power-state request during a power-state readout is dropped with a debug
            // log and gets no reply from this actor. Every other message is stashed for Idle.
            if (messageType is BusReadProductPowerStateMessage &&
                message is BusReadProductPowerStateMessage)
                LogService.Debug($"Product power state readout for {GetType().Name} didn't finish yet.");
            else
            {
                LogService.Debug($"Stashing message: {message.GetType().Name}");
                Stash.Stash();
            }
        });
    }

    /// <summary>
    /// Raised by the connection. The handler detaches itself first and then informs the parent
    /// through the stored context. Reconnecting subscribes it again.
    /// </summary>
    private void Connection_HardwareNotResponding(object sender, EventArgs e)
    {
        Connection.HardwareNotResponding -= Connection_HardwareNotResponding;
        context.Parent.Tell(new HardwareNotRespondingMessage());
    }

    /// <summary>
    /// Lets shared base-class logic switch into this class's Busy state without knowing its
    /// handlers.
    /// </summary>
    protected override void BecomeBusy(IActorRef actor, MessageBase message)
    {
        Become(() => Busy(actor, message));
    }

    protected override void BecomeIdle()
    {
        Become(Idle);
    }

    protected override IActorRef CreateBusParameterMonitorActor()
    {
        return CreateBusParameterMonitor(ConnectionInformation);
    }

    /// <summary>
    /// Protocol-specific builder that derived classes implement. It takes the connection
    /// information as the interface type.
    /// </summary>
    protected abstract BusMonitorParametersMessage<TNode> CreateBusMonitorParametersMessage(IActorRef replyTo,
        IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation,
        string partnerId, IReadOnlyList<IMonitorParameterInput> monitorParameterInputs, TimeSpan monitoringInterval,
        IReadOnlyDictionary<TNode, IActorRef> nodeActors, CancellationToken cancellationToken);

    /// <summary>
    /// Bridges the base signature to the abstract overload above by casting the generic connection
    /// information to IConnectionInformation.
    /// </summary>
    protected override MessageBase CreateBusMonitorParametersMessage(IActorRef replyTo, IConnection connection,
        TConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs, TimeSpan monitoringInterval,
        IReadOnlyDictionary<TNode, IActorRef> nodeActors, CancellationToken cancellationToken)
    {
        return CreateBusMonitorParametersMessage(replyTo, connection, (IConnectionInformation)connectionInformation,
            productInformation, partnerId, monitorParameterInputs, monitoringInterval, nodeActors, cancellationToken);
    }

    /// <summary>
    /// Workers that need the bus to themselves pause the connection monitor, and resume it when done.
    /// </summary>
    private void RegisterMonitorConnectionMessages()
    {
        // Forward keeps the original sender, so the monitor can reply to the worker that asked for
        // the pause or resume.
        Receive<BusPauseMonitorConnectionMessage>(message => connectionMonitorActor.Forward(message));
        Receive<BusResumeMonitorConnectionMessage>(message => connectionMonitorActor.Forward(message));
    }

    private void RegisterMonitorParametersMessages()
    {
        // Registered last among the Idle request handlers, just before the result handlers, and
        // delegated to the base MonitorParameters.
        Receive<BusMonitorParametersMessage<TNode>>(message =>
        {
            MonitorParameters(message);
        });
    }

    protected override IActorRef CreateBusControlParametersActor()
    {
        return CreateBusControlParametersActor(ConnectionInformation);
    }

    /// <summary>
    /// The message is built from this actor's own Connection and ConnectionInformation, not from
    /// the connection and connectionInformation parameters.
    /// </summary>
    protected override MessageBase CreateBusControlParametersMessage(IActorRef replyTo, IConnection connection,
        TConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IControlParameterInput> controlParameterInputs, IReadOnlyDictionary<TNode, IActorRef> nodeActors)
    {
        return new BusControlParametersMessage<TNode>(replyTo, Connection, partnerId, ConnectionInformation,
            productInformation, controlParameterInputs, nodeActors);
    }

    /// <summary>
    /// Returns true when no worker is tracked. Otherwise it switches to Busy on the first tracked
    /// worker, stashes the current message and returns false. Example: with two listers running,
    /// the actor goes Busy on WorkingActors[0], and when that lister completes the actor becomes
    /// Idle and replays the stashed request, which checks again against the one lister still
    /// tracked.
    /// </summary>
    protected override bool CanBeExecutedInParallel(string methodName, MessageBase message)
    {
        if (WorkingActors.Count == 0) return true;

        BecomeBusy(WorkingActors[0], message);
        LogService.Debug(
            $"Stashing message. {methodName} shall wait for all working actors. Waiting: {WorkingActors[0].Path.Name}. Number in line: {WorkingActors.Count + 1}");
        Stash.Stash();
        return false;
    }

    protected abstract BusListFaultsMessageBase<TNode, TNodeId> CreateBusListFaultsMessage(IActorRef replyTo,
        TConnectionInformation connectionInformation, IProductInformation productInformation, IConnection connection,
        FaultStatusFilter faultsFilter, bool shouldReadExtendedData, IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        bool shouldReadSnapshot, IReadOnlyDictionary<TNode, IActorRef> nodeActors, IReadOnlyList<TNodeId> nodeIds);

    /// <summary>
    /// Protocol dispatch for fault listers. ISO 15765, J1587 and J1939 are supported, and any other
    /// connection-information type throws ArgumentOutOfRangeException, which the calling handler
    /// catches and reports to ReplyTo.
    /// </summary>
    private IActorRef CreateBusFaultListerActor(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusFaultListerActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusFaultListerActor>(),
            IJ1939ConnectionInformation => Context.CreateActor<J1939BusFaultListerActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    protected abstract BusClearFaultsMessageBase<TNode, TNodeId, TConnectionInformation, IConnection>
        CreateBusClearFaultsMessage(IActorRef replyTo, IConnection connection,
            TConnectionInformation connectionInformation, IProductInformation productInformation,
            IReadOnlyList<IFaultIdentifier> faultIdentifiers, IReadOnlyList<TNodeId> nodes);

    protected abstract BusWriteNodeMessageBase<TNode, TConnectionInformation> CreateBusWriteNodeMessage(
        IActorRef replyTo, IConnection connection, IWriteNodeInput writeNodeInput,
        IProductInformation productInformation, IReadOnlyList<TNode> allNodes, string partnerId);

    /// <summary>
    /// Dispatch for fault clearers, covering the same three protocols as the fault listers.
    /// </summary>
    private IActorRef CreateBusFaultClearerActor(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusFaultClearerActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusFaultClearerActor>(),
            IJ1939ConnectionInformation => Context.CreateActor<J1939BusFaultClearerActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    /// <summary>
    /// Dispatch for parameter listers. It supports ISO 15765, J1587 and J1939.
    /// </summary>
    private IActorRef CreateBusParameterLister(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusParameterListerActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusParameterListerActor>(),
            IJ1939ConnectionInformation => Context.CreateActor<J1939BusParameterListerActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    protected abstract BusListParametersMessage CreateBusListParametersMessage(IActorRef replyTo, IConnection connection,
        IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IListParameterInput> listParameterInputs, IReadOnlyDictionary<INode, IActorRef> nodeActors,
        bool disableDtcControl = false, bool ignoreMswPresence = false);

    /// <summary>
    /// Parameter monitoring covers only ISO 15765 and J1587. A J1939 connection makes this factory
    /// throw.
    /// </summary>
    private IActorRef CreateBusParameterMonitor(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusParameterMonitorActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusParameterMonitorActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    /// <summary>
    /// Power-state readers exist only for ISO 15765 and J1587. Any other type throws inside the
    /// handler's try, which resets to Idle and reports the error.
    /// </summary>
    private IActorRef CreateBusPowerStateReader(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusProductPowerStateReaderActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusProductPowerStateReaderActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    /// <summary>
    /// Parameter writers are likewise limited to ISO 15765 and J1587.
    /// </summary>
    private IActorRef CreateBusParameterWriter(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusParameterWriterActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusParameterWriterActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    protected override IActorRef CreateBusParameterWriterActor()
    {
        return CreateBusParameterWriter(ConnectionInformation);
    }

    /// <summary>
    /// Rebuilds the request with this actor's live Connection and ConnectionInformation and the
    /// supplied node cache, keeping the caller's reply target, partner id, product information and
    /// inputs.
    /// </summary>
    protected override BusWriteParametersMessageBase CreateBusWriteParametersMessage(BusWriteParametersMessage message,
        IReadOnlyDictionary<INode, IActorRef> nodeCache)
    {
        return new BusWriteParametersMessage(message.ReplyTo, Connection, message.PartnerId,
            ConnectionInformation, message.ProductInformation, message.WriteParameterInputs, nodeCache);
    }

    /// <summary>
    /// Node writers support ISO 15765 and J1587 only. An unsupported type throws before the
    /// write-node handler becomes Busy.
    /// </summary>
    private IActorRef CreateBusNodeWriter(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusNodeWriterActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusNodeWriterActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }

    /// <summary>
    /// Reads the stored ConnectionInformation directly instead of taking a parameter. The thrown
    /// exception is caught in the execute-routine handler.
    /// </summary>
    private IActorRef CreateBusRoutineExecutorActor()
    {
        return ConnectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusRoutineExecutorActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusRoutineExecutorActor>(),
            IJ1939ConnectionInformation => Context.CreateActor<J1939BusRoutineExecutorActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(ConnectionInformation))
        };
    }

    protected abstract BusExecuteRoutineMessage<TNodeId> CreateBusExecuteRoutineMessage(IActorRef nodeActor,
        IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation,
        BusExecuteRoutineMessage<TNodeId> message);


    /// <summary>
    /// Parameter controllers support ISO 15765 and J1587, and any other connection-information type
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private IActorRef CreateBusControlParametersActor(IConnectionInformation connectionInformation)
    {
        return connectionInformation switch
        {
            IIso15765ConnectionInformation => Context.CreateActor<Iso15765BusParameterControllerActor>(),
            IJ1587ConnectionInformation => Context.CreateActor<J1587BusParameterControllerActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
    }
}
