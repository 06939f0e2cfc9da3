/*
 * Coordinates a connection to a product through one or more adapter actors as a state machine
 * whose states (NotConnected, Connecting, Connected, Idle, Busy, Disconnecting) are switched with
 * Become. A ConnectMessage creates one child actor per adapter plus a connector. On completion the
 * adapters are kept in adapterActors and handed to every later operation. In Idle each request
 * message spawns a worker child that receives an internal ProdCom message carrying the observer,
 * the adapters and usually the cached product information. Some workers run alongside others,
 * while a few put the actor into Busy, where incoming messages are stashed until that worker
 * reports back. Disconnection, whether requested or reported by the long-lived connection monitor,
 * goes through Disconnecting, which stops the adapters and returns to NotConnected.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Adapter;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Actors.ProdCom.Connect;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ClearFaults;
using ElvaRo.Core.ActorModel.Actors.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ListFaults;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ListNodes;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ListParameters;
using ElvaRo.Core.ActorModel.Actors.ProdCom.WriteParameters;
using ElvaRo.Core.ActorModel.Actors.ProdCom.MonitorConnection;
using ElvaRo.Core.ActorModel.Actors.ProdCom.MonitorParameters;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SessionPump;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ResetNode;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SetBroadcast;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ControlParameters;
using ElvaRo.Core.ActorModel.Actors.ProdCom.TransferFiles;
using ElvaRo.Core.ActorModel.Actors.ProdCom.WriteNode;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ListLamps;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdForceCsr;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdSetTime;
using ElvaRo.Core.ActorModel.Actors.ProdCom.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListFaults;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorProdComStatus;
using ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteSessionPump;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ResetNode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.TransferFiles;
using ElvaRo.Core.ActorModel.Messages.ProdCom.WriteNode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListLamps;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdForceCsr;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetTime;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetWellKnownFactory;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom;

/// <summary>
/// Handlers registered with Receive are tried in registration order within each state. That is why
/// states with an IMessage catch-all register it last, and why Idle and Busy register the shared
/// monitor handlers first.
/// </summary>
internal sealed class ProdComActor : ProdComCoordinatorActorBase
{
    /// <summary>
    /// Adapter actors of the current connection. The list is filled only when a connect attempt
    /// completes and cleared once a disconnect completes, so it is empty outside a live connection.
    /// </summary>
    private readonly List<IActorRef> adapterActors = new();
    private readonly ILogService logService;
    /// <summary>
    /// Workers started from Idle that may run alongside each other. Each is removed and stopped
    /// when it sends CompletedMessage or ErroredMessage in Idle, and all are stopped when the
    /// monitor reports a lost connection.
    /// </summary>
    private readonly List<IActorRef> workingActors = new();

    /// <summary>
    /// Cached from ProdComCacheIdentifyProductResultMessage while connecting and not reset on
    /// disconnect. Most Idle handlers read its ProductInformation, while the IdentifyProductMessage
    /// handler checks it for null first.
    /// </summary>
    private IIdentifyProductResult identifyProductResult;
    /// <summary>
    /// Taken from the last ConnectMessage; a null InternetConnectivity becomes the enum's default
    /// value.
    /// </summary>
    private InternetConnectivityType internetConnectivity;
    /// <summary>
    /// Set when a DisconnectMessage arrives during Connecting. The next ErroredMessage in
    /// Connecting completes that request's observer and clears the flag.
    /// </summary>
    private bool disconnectionRequested;
    /// <summary>
    /// Status observers registered through MonitorProdComStatusMessage; null observers and
    /// duplicates are not added.
    /// </summary>
    private readonly List<IObserver<ProdComStatus>> statusObservers = new();
    /// <summary>
    /// The monitor is created once with the actor and outlives individual connections, also when a
    /// lost connection makes it the disconnector.
    /// </summary>
    private readonly IActorRef connectionMonitorActor = Context.CreateActor<ProdComConnectionMonitorActor>();

    /// <summary>
    /// Fails fast with ArgumentNullException when no log service is given.
    /// </summary>
    public ProdComActor([DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(logService);
        this.logService = logService;
    }

    #region Lifecycle methods

    /// <summary>
    /// The actor starts in NotConnected, so before a ConnectMessage the only message handled
    /// without an invalid-state report is CancelMessage, which is ignored.
    /// </summary>
    protected override void PreStart()
    {
        Become(() => NotConnected());
    }

    #endregion

    #region Become methods

    /// <summary>
    /// Any IMessage other than connect or cancel is answered to the parent with an
    /// InvalidStateMessage naming this state and the message type.
    /// </summary>
    private void NotConnected()
    {
        Receive<ConnectMessage>(this.Connect);
        // CancelMessage has its own no-op handler so it does not fall into the catch-all below and
        // get reported as an invalid state.
        Receive<CancelMessage>(message => { });
        Receive<IMessage>(message =>
        {
            Context.Parent.Tell(new InvalidStateMessage(message!, nameof(NotConnected),
                "ProdCom is NOT connected. " + message.GetType().Name));
        });
    }

    /// <summary>
    /// The connector and the adapter actors created for this attempt are passed in so the failure
    /// path can stop them. disconnectMessage is a local captured by the handlers, so each new
    /// Connecting behavior starts with none.
    /// </summary>
    private void Connecting(IActorRef prodComConnectorActor, List<IActorRef> inProgressAdapterActors)
    {
        DisconnectMessage disconnectMessage = null;
        Receive<ProdComConnectCompletedMessage>(message =>
        {
            adapterActors.AddRange(message.AdapterActors);

            // The connector's job ends with completion, so it is stopped here, while the adapters
            // it connected stay alive.
            prodComConnectorActor.Tell(PoisonPill.Instance);

            Become(() => Connected());
            // The completion message is sent again to Self so that Connected, now active, handles
            // it and starts connection monitoring.
            Self.Tell(message);
        });
        // The product identity is cached as soon as it is reported, before completion, so later
        // Idle requests can read its ProductInformation.
        Receive<ProdComCacheIdentifyProductResultMessage>(message => { identifyProductResult = message.IdentifyProductResult; });
        Receive<ErroredMessage>(_ =>
        {
            // A disconnect requested during connecting is answered by completing its observer once
            // the attempt ends in an error.
            if (disconnectionRequested)
            {
                disconnectMessage?.Observer.OnCompleted();

                disconnectionRequested = false;
            }

            // On every connect failure the connector and the adapter actors of this attempt are
            // stopped and the actor returns to NotConnected. adapterActors stays empty, because it
            // is only filled on completion.
            inProgressAdapterActors.ForEach(actor => actor.Tell(PoisonPill.Instance));
            prodComConnectorActor.Tell(PoisonPill.Instance);
            Become(() => NotConnected());
        });
        Receive<InvalidStateMessage>(message =>
        {
            // An invalid state while connecting is turned into an ErroredMessage to Self, so it
            // takes the same path as a connect failure and the attempt is aborted.
            ProdComException innerException = new(
                $"State:'{message.State}'. Message: '{message.Message}'.");
            Self.Tell(new ErroredMessage(innerException, ErroredProgress.Instance));
        });
        Receive<DisconnectMessage>(message =>
        {
            // The disconnect is not carried out here: the connector is asked to cancel, and the
            // observer kept in disconnectMessage is completed by the ErroredMessage handler above
            // when the attempt ends.
            disconnectMessage = message;

            disconnectionRequested = true;
            prodComConnectorActor.Tell(new CancelMessage());
        });
        // Requests get an immediate ConnectionOnGoingException through their own error channel.
        // This handler is registered before the IMessage catch-all, so requests never reach it.
        Receive<IRequestMessage>(message => message.SendError(new ConnectionOnGoingException()));
        // Any other message becomes an InvalidStateMessage to Self, which the handler above turns
        // into an ErroredMessage. An unexpected message therefore ends the connect attempt.
        Receive<IMessage>(message =>
        {
            Self.Tell(new InvalidStateMessage(message!, nameof(Connecting),
                                              "ProdCom is connecting. no other action can be performed now. '" + message.GetType().Name + "'"));
        });
    }

    /// <summary>
    /// Transitional state between connect completion and Idle. It waits for the completion message
    /// re-sent by Connecting and stashes everything else for Idle to replay.
    /// </summary>
    private void Connected()
    {
        Receive<ProdComConnectCompletedMessage>(_ =>
        {
            // Starts monitoring on the long-lived monitor with a snapshot of the adapters and no
            // observers; observers are added later through MonitorConnectionMessage.
            connectionMonitorActor.Tell(new ProdComMonitorConnectionMessage(adapterActors.ToImmutableList(), null));
            Become(() => Idle());
        });
        Receive<IMessage>(_ => Stash.Stash());
    }

    /// <summary>
    /// Main state of a live connection, with two kinds of operation. ListNodes, ExecuteSessionPump,
    /// ResetNode, SetBroadcast and ReadProductPowerState start one worker and switch to Busy, so
    /// they run alone. The others add their worker to workingActors and stay in Idle, so several
    /// can run at once.
    /// </summary>
    private void Idle()
    {
        // Registered first so the monitor messages, including the lost-connection notice, are
        // matched before any other handler.
        RegisterReceiveMonitors();

        Receive<ListNodesMessage>(message =>
        {
            // ToImmutableList gives the worker a snapshot of the adapters as they are at this
            // moment.
            ProdComListNodesMessage prodComListNodesMessage = new(
                message.Observer,
                identifyProductResult.ProductInformation,
                adapterActors.ToImmutableList(),
                internetConnectivity,
                message.NodeIds,
                message.Mode);

            IActorRef prodComNodeListerActor = Context.CreateActor<ProdComNodeListerActor>();

            prodComNodeListerActor.Tell(prodComListNodesMessage);
            // Busy stashes further requests until this worker reports completion, error or
            // cancellation.
            Become(() => Busy(prodComNodeListerActor));
        });

        Receive<IdentifyProductMessage>(message =>
        {
            // Answers from the cache without a worker. The observer is completed even when nothing
            // was cached, and then it receives only completion.
            if (identifyProductResult != null)
            {
                message.Observer.OnNext(identifyProductResult);
            }

            message.Observer.OnCompleted();
        });

        Receive<ListFaultsMessage>(message =>
        {
            // This handler passes adapterActors itself rather than an immutable snapshot;
            // ClearFaults and WriteNode do the same.
            ProdComListFaultsMessage prodComListFaultsMessage =
                new(message.Observer, identifyProductResult.ProductInformation,
                 message.NodeIds,
                 message.FaultFilter, message.ShouldReadExtendedData, adapterActors,
                    message.FaultIdentifiers, message.ShouldReadSnapshot);

            var faultListerActor = Context.CreateActor<ProdComFaultListerActor>();
            faultListerActor.Tell(prodComListFaultsMessage);
            workingActors.Add(faultListerActor);
        });

        Receive<ClearFaultsMessage>(message =>
        {
            var prodComClearFaultsMessage = new ProdComClearFaultsMessage(message.Observer, message.FaultIdentifiers, message.Nodes, adapterActors,
                identifyProductResult.ProductInformation);

            var faultClearerActor = Context.CreateActor<ProdComFaultClearerActor>();
            faultClearerActor.Tell(prodComClearFaultsMessage);
            workingActors.Add(faultClearerActor);
        });

        Receive<ListParametersMessage>(message =>
        {
            IActorRef parameterListerActor = Context.CreateActor<ProdComParameterListerActor>();
            var prodComListParametersMessage = new ProdComListParametersMessage(message.Observer,
                identifyProductResult.ProductInformation,
                adapterActors.ToImmutableList(), message.PartnerId, message.ListParameterInputs, message.DisableDtcControl);
            // The worker is recorded before it is told its message. Either order works, because
            // its replies are only processed after this handler returns.
            workingActors.Add(parameterListerActor);
            parameterListerActor.Tell(prodComListParametersMessage);
        });

        Receive<ExecuteRoutineMessage>(message =>
        {
            var prodComExecuteRoutineMessage = new ProdComExecuteRoutineMessage(message.Observer,
                identifyProductResult.ProductInformation,
                adapterActors.ToImmutableList(), message.PartnerId, message.RoutineCode, message.Pcmd, message.NodeId,
                message.Value, message.RequiresManualStop, message.CancellationToken);

            IActorRef routineExecutorActor = Context.CreateActor<ProdComRoutineExecutorActor>();
            workingActors.Add(routineExecutorActor);
            routineExecutorActor.Tell(prodComExecuteRoutineMessage);
        });

        Receive<WriteParametersMessage>(message =>
        {
            IActorRef parameterWriterActor = Context.CreateActor<ProdComParameterWriterActor>();
            var prodComWriteParametersMessage = new ProdComWriteParametersMessage(message.Observer,
                identifyProductResult.ProductInformation,
                adapterActors.ToImmutableList(), message.PartnerId, message.WriteParameterInputs);
            workingActors.Add(parameterWriterActor);
            parameterWriterActor.Tell(prodComWriteParametersMessage);
        });

        // Registered between the operation handlers; its message type is distinct, so its position
        // does not change matching.
        RegisterDisconnectMessage();

        Receive<WriteNodeMessage>(message =>
        {
            ProdComWriteNodeMessage prodComWriteNodeMessage = new(message.Observer,
                identifyProductResult.ProductInformation,
                message.PartnerId,
                message.WriteNodeInput,
                adapterActors);

            IActorRef nodeWriterActor = Context.CreateActor<ProdComNodeWriterActor>();
            workingActors.Add(nodeWriterActor);
            nodeWriterActor.Tell(prodComWriteNodeMessage);
        });

        Receive<ExecuteSessionPumpMessage>(message =>
        {
            ProdComExecuteSessionPumpMessage prodComExecuteSessionPumpMessage =
                new(message.Observer, message.Duration, adapterActors.ToImmutableList());

            IActorRef prodComSessionPumperActor = Context.CreateActor<ProdComSessionPumpExecutorActor>();
            prodComSessionPumperActor.Tell(prodComExecuteSessionPumpMessage);

            Become(() => Busy(prodComSessionPumperActor));
        });

        Receive<ResetNodeMessage>(message =>
        {
            ProdComResetNodeMessage prodComResetNodeMessage = new(message.Observer,
                message.ResetType,
                adapterActors.ToImmutableList(),
                message.NodeIds);

            IActorRef prodComNodeResetterActor = Context.CreateActor<ProdComNodeResetterActor>();
            prodComNodeResetterActor.Tell(prodComResetNodeMessage);

            Become(() => Busy(prodComNodeResetterActor));
        });

        Receive<SetBroadcastMessage>(message =>
        {
            ProdComSetBroadcastMessage prodComSetBroadcastMessage = new(message.Observer,
                adapterActors.ToImmutableList(), message.EnableBroadcast, message.NodeIds);

            IActorRef prodComSetBroadcastActor = Context.CreateActor<ProdComBroadcastSetterActor>();
            prodComSetBroadcastActor.Tell(prodComSetBroadcastMessage);

            Become(() => Busy(prodComSetBroadcastActor));
        });

        Receive<ReadProductPowerStateMessage>(message =>
        {
            ProdComReadProductPowerStateMessage prodComReadProductPowerStateMessage = new(message.Observer,
                adapterActors.ToImmutableList());

            IActorRef prodComPowerStateReaderActor = Context.CreateActor<ProdComProductPowerStateReaderActor>();
            prodComPowerStateReaderActor.Tell(prodComReadProductPowerStateMessage);

            Become(() => Busy(prodComPowerStateReaderActor));
        });

        Receive<ControlParametersMessage>(message =>
        {
            ProdComControlParametersMessage prodComControlParametersMessage = new ProdComControlParametersMessage(message.Observer,
                identifyProductResult.ProductInformation,
                adapterActors.ToImmutableList(), message.PartnerId, message.ControlParameterInputs);
            IActorRef parameterControllerActor = Context.CreateActor<ProdComParameterControllerActor>();
            workingActors.Add(parameterControllerActor);
            parameterControllerActor.Tell(prodComControlParametersMessage);
        });

        Receive<MonitorParametersMessage>(message =>
        {
            ProdComMonitorParametersMessage prodComMonitorParametersMessage = new ProdComMonitorParametersMessage(message.Observer,
                identifyProductResult.ProductInformation,
                adapterActors.ToImmutableList(), message.PartnerId, message.MonitorParameterInputs,
                message.CancellationToken, message.MonitoringInterval);
            IActorRef parameterMonitorActor = Context.CreateActor<ProdComParameterMonitorActor>();
            workingActors.Add(parameterMonitorActor);
            parameterMonitorActor.Tell(prodComMonitorParametersMessage);
        });

        Receive<SetNodeNormalModeMessage>(message =>
        {
            ProdComSetNodeNormalModeMessage prodComSetNodeNormalModeMessage = new ProdComSetNodeNormalModeMessage(message.Observer,
                adapterActors.ToImmutableList(), message.NodeId);

            IActorRef nodeNormalModeSetter = Context.CreateActor<ProdComNodeNormalModeSetter>();
            workingActors.Add(nodeNormalModeSetter);
            nodeNormalModeSetter.Tell(prodComSetNodeNormalModeMessage);
        });

        Receive<ListLampsMessage>(message =>
        {
            ProdComListLampsMessage prodComListLampsMessage =
                new ProdComListLampsMessage(message.Observer, identifyProductResult.ProductInformation, adapterActors.ToImmutableList());
            var clientWriterActor = Context.CreateActor<ProdComLampsListerActor>();
            workingActors.Add(clientWriterActor);
            clientWriterActor.Tell(prodComListLampsMessage);
        });

        Receive<SovdVehicleUpdateListMessage>(message =>
        {
            var sovdVehicleUpdateListerActor = Context.CreateActor<ProdComSovdVehicleUpdateListerActor>();
            workingActors.Add(sovdVehicleUpdateListerActor);
            sovdVehicleUpdateListerActor.Tell(new ProdComSovdVehicleUpdateListMessage(message.Observer, adapterActors.ToImmutableList(), identifyProductResult.ProductInformation));
        });

        Receive<SovdVehicleUpdateExecuteMessage>(message =>
        {
            var sovdVehicleUpdateExecutorActor = Context.CreateActor<ProdComSovdVehicleUpdateExecutorActor>();
            workingActors.Add(sovdVehicleUpdateExecutorActor);
            sovdVehicleUpdateExecutorActor.Tell(new ProdComSovdVehicleUpdateExecuteMessage(message.Observer, adapterActors.ToImmutableList(),
                message.UpdatePackageId, identifyProductResult.ProductInformation));
        });

        Receive<SovdVehicleUpdatePushFilesMessage>(message =>
        {
            var sovdVehicleUpdatePushFilesExecutorActor = Context.CreateActor<ProdComSovdVehicleUpdatePushFilesExecutorActor>();
            workingActors.Add(sovdVehicleUpdatePushFilesExecutorActor);
            sovdVehicleUpdatePushFilesExecutorActor.Tell(new ProdComSovdVehicleUpdatePushFilesMessage(message.Observer,
                adapterActors.ToImmutableList(), message.Files, identifyProductResult.ProductInformation));
        });

        Receive<SovdVehicleReportMessage>(message =>
        {
            var sovdVehicleReportActor = Context.CreateActor<ProdComSovdVehicleReportActor>();
            workingActors.Add(sovdVehicleReportActor);
            sovdVehicleReportActor.Tell(new ProdComSovdVehicleReportMessage(message.Observer, adapterActors.ToImmutableList(), identifyProductResult.ProductInformation));
        });

        Receive<SovdCertificateStatusMessage>(message =>
        {
            var sovdCertificateStatusActor = Context.CreateActor<ProdComSovdCertificateStatusActor>();
            workingActors.Add(sovdCertificateStatusActor);
            sovdCertificateStatusActor.Tell(new ProdComSovdCertificateStatusMessage(message.Observer,
                adapterActors.ToImmutableList(), identifyProductResult.ProductInformation));
        });

        Receive<SovdForceCsrMessage>(message =>
        {
            var sovdForceCsrActor = Context.CreateActor<ProdComSovdForceCsrActor>();
            workingActors.Add(sovdForceCsrActor);
            sovdForceCsrActor.Tell(new ProdComSovdForceCsrMessage(message.Observer,
                adapterActors.ToImmutableList(), message.Ecus, identifyProductResult.ProductInformation));
        });

        Receive<SovdSetTimeMessage>(message =>
        {
            var sovdSetTimeActor = Context.CreateActor<ProdComSovdTimeSetterActor>();
            workingActors.Add(sovdSetTimeActor);
            sovdSetTimeActor.Tell(new ProdComSovdSetTimeMessage(message.Observer,
                adapterActors.ToImmutableList(), identifyProductResult.ProductInformation));
        });

        Receive<SovdSetWellKnownFactoryMessage>(message =>
        {
            var sovdSetWellKnownFactoryActor = Context.CreateActor<ProdComSovdWellKnownFactorySetterActor>();
            workingActors.Add(sovdSetWellKnownFactoryActor);
            sovdSetWellKnownFactoryActor.Tell(new ProdComSovdSetWellKnownFactoryMessage(message.Observer,
                adapterActors.ToImmutableList(), message.WellKnownConfigUrl, identifyProductResult.ProductInformation));
        });

        Receive<TransferFilesMessage>(message =>
        {
            ProdComTranferFilesMessage prodComTranferFilesMessage = new ProdComTranferFilesMessage(message.Observer,
                adapterActors.ToImmutableList(), message.NodeId, message.Path, message.FileInformationList);
            IActorRef fileTransfererActor = Context.CreateActor<ProdComFileTransfererActor>();
            workingActors.Add(fileTransfererActor);
            fileTransfererActor.Tell(prodComTranferFilesMessage);
        });

        // Only tracked workers are removed and stopped; a CompletedMessage from any other sender
        // is ignored.
        Receive<CompletedMessage>(message =>
        {
            if (workingActors.Contains(this.Sender))
            {
                workingActors.Remove(this.Sender);
                this.Sender.Tell(PoisonPill.Instance);
            }
        });

        // On error the sender is stopped even when it is not tracked, unlike the completion case
        // above.
        Receive<ErroredMessage>(message =>
        {
            if (workingActors.Contains(this.Sender))
            {
                workingActors.Remove(this.Sender);
            }
            this.Sender.Tell(PoisonPill.Instance);
        });

        if (Stash.NonEmpty)
        {
            logService.Debug("Unstashing messages");
        }

        // Messages stashed in Connected or Busy are replayed now, in arrival order, and matched
        // against the Idle handlers just registered.
        Stash.UnstashAll();
    }

    /// <summary>
    /// Entered while one exclusive worker runs. Only messages from that worker move the actor back
    /// to Idle. Other workers that report here are stopped, but the state stays Busy.
    /// </summary>
    private void Busy(IActorRef busyWorkingActor)
    {
        // Passing the busy worker makes a lost-connection notice also reach and stop it, not only
        // the workers in workingActors.
        RegisterReceiveMonitors(busyWorkingActor);

        Receive<MonitorProdComStatusMessage>(message =>
        {
            if (message.Observer != null && !statusObservers.Contains(message.Observer))
            {
                statusObservers.Add(message.Observer);
            }
        });
        Receive<ErroredMessage>(message =>
        {
            if (this.Sender.Equals(busyWorkingActor))
            {
                Become(() => Idle());
            }
            this.Sender.Tell(PoisonPill.Instance);
        });
        Receive<CompletedMessage>(message =>
        {
            if (this.Sender.Equals(busyWorkingActor))
            {
                Become(() => Idle());
            }
            this.Sender.Tell(PoisonPill.Instance);
        });
        // A cancellation from the busy worker returns to Idle without stopping the worker, unlike
        // completion and error.
        Receive<CancelMessage>(message =>
        {
            if (this.Sender.Equals(busyWorkingActor))
            {
                Become(() => Idle());
            }
        });
        // A disconnect is accepted while busy and moves straight to Disconnecting.
        RegisterDisconnectMessage();
        // Everything else is stashed. Idle replays it, and so does Disconnecting, where replayed
        // requests are answered with DisconnectionOnGoingException.
        Receive<IMessage>(message =>
        {
            logService.Debug("Stashing message: " + message.GetType().Name);
            Stash.Stash();
        });
    }

    /// <summary>
    /// Waits for the disconnector, which is either a ProdComDisconnectorActor created by Disconnect
    /// or the connection monitor after a lost connection.
    /// </summary>
    private void Disconnecting(IActorRef disconnectorActor)
    {
        Receive<ProdComDisconnectCompletedMessage>(message =>
        {
            // Adapters are stopped only once the disconnector reports completion.
            foreach (IActorRef adapterActor in adapterActors)
            {
                adapterActor.Tell(PoisonPill.Instance);
            }
            adapterActors.Clear();

            // When the monitor was the disconnector (connection lost), it is kept for later
            // connections. Otherwise the disconnector is stopped and the monitor is told the
            // disconnect finished.
            if (!disconnectorActor.Equals(connectionMonitorActor))
            {
                disconnectorActor.Tell(PoisonPill.Instance);
                connectionMonitorActor.Tell(message);
            }

            logService.Info("ProdCom disconnected.");

            // Disconnected passes straight on to NotConnected, so a new ConnectMessage can start
            // over.
            Become(() => Disconnected());
        });

        // A failed disconnect stops only the disconnector and returns to Idle with the adapters
        // still in adapterActors; errors from other senders are ignored.
        Receive<ErroredMessage>(_ =>
        {
            if (Context.Sender == disconnectorActor)
            {
                disconnectorActor.Tell(PoisonPill.Instance);
                Become(() => Idle());
            }
        });
        // Request messages fail with DisconnectionOnGoingException. Message types not listed in
        // this state have no handler here.
        Receive<IRequestMessage>(message => message.SendError(new DisconnectionOnGoingException()));
        Receive<CompletedMessage>(message =>
        {
            if (workingActors.Contains(this.Sender))
            {
                workingActors.Remove(this.Sender);
                this.Sender.Tell(PoisonPill.Instance);
            }
        });
        // Replays messages stashed in Busy against these handlers, so stashed requests are failed
        // rather than kept for the next connection.
        Stash.UnstashAll();
    }


    /// <summary>
    /// Pass-through state that immediately switches to NotConnected.
    /// </summary>
    private void Disconnected()
    {
        Become(() => NotConnected());
    }
    #endregion

    /// <summary>
    /// Shared by Idle and Busy. busyWorkingActor is null in Idle, so the null-conditional calls
    /// below only act in Busy.
    /// </summary>
    private void RegisterReceiveMonitors(IActorRef busyWorkingActor = null)
    {
        Receive<MonitorProdComStatusMessage>(message =>
        {
            if (message.Observer != null && !statusObservers.Contains(message.Observer))
            {
                statusObservers.Add(message.Observer);
            }
        });
        Receive<MonitorConnectionMessage>(message =>
        {
            // Each registration sends the monitor the current adapters and a one-element observer
            // list.
            connectionMonitorActor.Tell(new ProdComMonitorConnectionMessage(adapterActors.ToImmutableList(), [message.Observer]));
        });
        Receive<ProdComMonitorConnectionDisconnectMessage>(message =>
        {
            // Workers are first told of the lost connection and then sent PoisonPill. Messages
            // from one sender to one receiver arrive in order, so each worker sees the notice
            // before it stops.
            busyWorkingActor?.Tell(message);

            workingActors.ForEach(actor => actor.Tell(message));

            busyWorkingActor?.Tell(PoisonPill.Instance);
            workingActors.ForEach(actor => actor.Tell(PoisonPill.Instance));

            workingActors.Clear();

            // The monitor itself acts as disconnector, so Disconnecting keeps it alive when the
            // disconnect completes.
            Become(() => Disconnecting(connectionMonitorActor));
        });
    }

    /// <summary>
    /// Starts a connect attempt. Adapter actors are created from the message's adapters and paired
    /// with them for the connector. They are also kept as a plain list so a failed attempt can stop
    /// them.
    /// </summary>
    private void Connect(ConnectMessage message)
    {
        internetConnectivity = message.InternetConnectivity.GetValueOrDefault();

        List<KeyValuePair<IActorRef, IAdapter>> adapterActorPairs = message.Adapters
            .Select(adapter => new { adapter, adapterConnectionActor = CreateAdapterActor(adapter) })
            .Select(pair => KeyValuePair.Create(pair.adapterConnectionActor, pair.adapter))
            .ToList();

        ProdComConnectMessage prodComConnectMessage = new(message.Observer, adapterActorPairs,
            message.ConnectionInformations, message.ChassisIdentifier, message.InternetConnectivity, message.UserLanguage);

        IActorRef prodComConnectorActor = Context.CreateActor<ProdComConnectorActor>();
        List<IActorRef> inProgressAdapterActors = adapterActorPairs.Select(kvp => kvp.Key).ToList();

        // Replies from the connector are processed only after this handler returns, so they are
        // always matched against the Connecting handlers set here.
        Become(() => Connecting(prodComConnectorActor, inProgressAdapterActors));

        prodComConnectorActor.Tell(prodComConnectMessage);
    }

    private void RegisterDisconnectMessage()
    {
        Receive<DisconnectMessage>(Disconnect);
    }

    /// <summary>
    /// The monitor is told of the requested disconnect before the disconnector starts. The
    /// disconnector receives the current adapterActors list together with the caller's observer.
    /// </summary>
    private void Disconnect(DisconnectMessage message)
    {
        ProdComDisconnectMessage prodComDisconnectMessage = new(adapterActors, message.Observer);

        IActorRef prodComDisconnectorActor = Context.CreateActor<ProdComDisconnectorActor>();

        connectionMonitorActor.Tell(message);

        Become(() => Disconnecting(prodComDisconnectorActor));

        prodComDisconnectorActor.Tell(prodComDisconnectMessage);
    }

    /// <summary>
    /// Picks the adapter actor type by the first matching interface, checked in the order Vocom2,
    /// generic RP1210, SOVD, so an adapter implementing several gets the first. The child name
    /// joins a type prefix and the adapter's Name; for example, an IVocom2Adapter named A1 gives
    /// Vocom2Adapter_A1.
    /// </summary>
    private static IActorRef CreateAdapterActor(IAdapter adapter)
    {
        IActorRef adapterConnectionActor;
        switch (adapter)
        {
            case IVocom2Adapter standardAdapter:
                adapterConnectionActor = Context.CreateActor<Vocom2AdapterActor>($"Vocom2Adapter_{standardAdapter.Name}");

                break;
            case IGenericRp1210Adapter rp1210Adapter:
                adapterConnectionActor = Context.CreateActor<GenericRp1210AdapterActor>($"GenericRp1210Adapter_{rp1210Adapter.Name}");

                break;
            case ISovdAdapter sovdAdapter:
                adapterConnectionActor = Context.CreateActor<SovdAdapterActor>($"SovdAdapter_{sovdAdapter.Name}");

                break;
            default:
                // Any other adapter type stops the connect with AdapterNotSupportedException
                // carrying the type's full name.
                throw new AdapterNotSupportedException($"{adapter.GetType().FullName} is NOT supported");
        }

        return adapterConnectionActor;
    }
}
