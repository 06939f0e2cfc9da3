/*
 * Drives one diagnostic bus connection as an actor state machine. After start it waits in the
 * inherited not-connected state, moves through Connecting and Connected when a connect completion
 * arrives, and ends in Idle, where it serves requests. In Idle, almost every request goes to a new
 * child actor, along with the bus's current connection, its connection information and, where
 * needed, a map from cached nodes to their node actors. The bus stops each child when it sends
 * back a completed or errored message. Requests that arrive before Idle are stashed and replayed
 * in arrival order, and a log stream child is started each time a connection completes.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Repositories;
using ElvaRo.Core.ActorModel.Messages.Bus;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Node;
using ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Actors.Bus.ResetNode;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdForceCsr;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdSetTime;
using ElvaRo.Core.ActorModel.Actors.Bus.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Actors.Bus.StreamDltLogs;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdForceCsr;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdSetTime;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Messages.Bus.StreamDltLogs;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;

namespace ElvaRo.Core.ActorModel.Actors.Bus;

/// <summary>
/// Specializes the generic bus base for ISO 15765 SOVD nodes. The base supplies the connection,
/// connection information, node repository, mapper and log service used throughout, and the
/// overrides below supply the SOVD-specific child actors, messages and node actors.
/// </summary>
internal class SovdBusActor : BusActorBase<IIso15765SovdNode, IIso15765NodeId, ISovdConnectionInformation, ISovdConnection, NodeCacheRepository<IIso15765NodeId, IIso15765SovdNode, ISovdConnectionInformation>>
{
    /// <summary>
    /// Used only by UpdateNodesWithMetadataInformation to build a data source from the current
    /// connection and the request's product information.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;
    /// <summary>
    /// Log streaming child; stays null until the first connection completes and is replaced by a
    /// new child on each later completion.
    /// </summary>
    private IActorRef? dltStreamActor;

    public SovdBusActor(IMapperService mapperService, ILogService logService, IDataSourceFactory dataSourceFactory) : base(mapperService, logService)
    {
        this.dataSourceFactory = dataSourceFactory;
    }

    /// <inheritdoc/>
    protected override void PreStart()
    {
        // The actor starts in the inherited not-connected behaviour, and nothing is served until a
        // connection attempt passes through Connected and reaches Idle.
        Become(NotConnected);
    }

    /// <inheritdoc/>
    protected override void Connecting(IActorRef busConnectorActor)
    {
        // The connection and its information are stored before the message is re-sent, because the
        // Connected handler reads both to start the log stream.
        Receive<SovdBusConnectCompletedMessage>(message =>
        {
            Become(Connected);
            UpdateConnection(message.SovdConnection);
            UpdateConnectionInformation(message.ConnectionInformation);
            // The connector child has done its job and is stopped on success as well as on error,
            // so no attempt leaves a connector running.
            busConnectorActor.Tell(PoisonPill.Instance);
            // Re-sending the completion puts it behind any requests already queued. Connected
            // stashes those first, then handles this message, so they are replayed after the
            // switch to Idle in their original order.
            Self.Tell(message);
        });
        Receive<ErroredMessage>(message =>
        {
            // A failed attempt returns to not-connected without storing any connection.
            Become(NotConnected);
            busConnectorActor.Tell(PoisonPill.Instance);
        });
    }

    private void Connected()
    {
        // This is the second delivery of the completion, sent by the actor to itself from
        // Connecting. Switching to Idle before unstashing makes the replayed requests land on the
        // Idle handlers.
        Receive<SovdBusConnectCompletedMessage>(message =>
        {
            Become(Idle);
            Stash.UnstashAll();
            dltStreamActor = Context.CreateActor<SovdBusDltStreamActor>();
            // The log stream child receives the connection and information that were stored while
            // connecting.
            dltStreamActor.Tell(new SovdBusDltStreamStartMessage(Connection, ConnectionInformation));
        });
        // Handlers are tried in registration order, so the completion handler above wins even if
        // that message also implements IMessage. Every other IMessage is held for Idle.
        Receive<IMessage>(message =>
        {
            LogService.Debug($"Stashing message: {message.GetType().Name}");
#pragma warning disable S6966 // Awaitable method should be used
            // Holds requests that arrive between connecting and reaching Idle. They are unstashed
            // when the actor switches to Idle.
            Stash.Stash();
#pragma warning restore S6966 // Awaitable method should be used
        });
    }

    /// <summary>
    /// Most request handlers follow one pattern: create a child actor, build a request carrying the
    /// bus's connection state, and tell it. The try blocks only catch failures while creating the
    /// child or building and sending the request; Tell is asynchronous, so failures inside the
    /// child's work never surface here.
    /// </summary>
    private void Idle()
    {
        Receive<SovdBusListNodesMessage>(message =>
        {
            try
            {
                // ListNodes is inherited; the completion handler below is what marks the cache as
                // filled.
                ListNodes(message);
            }
            catch (Exception exception)
            {
                // An exception while listing nodes is logged, the Idle behaviour is re-applied and
                // the error goes back to the caller.
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<BusListNodesCompletedMessage>(message =>
        {
            // The sender is the lister child, which is stopped here. The repository is marked as
            // cached only on this completion message.
            Sender.Tell(PoisonPill.Instance);
            NodeRepository.MarkAsCached();
        });
        Receive<BusListParametersMessage>(message =>
        {
            try
            {
                var listingParameters = Context.CreateActor<SovdBusParameterListerActor>();
                // Every cached node and its actor are passed, whatever the inputs ask for.
                // ToDictionary throws if two entries share a node, and the catch below reports
                // that to the caller.
                var nodeActors = NodeRepository.GetAll().Select(x => new KeyValuePair<INode, IActorRef>(x.Node, x.ActorRef)).ToDictionary();
                // The connection and connection information come from the bus, while the partner
                // id, product information and inputs come from the request.
                var busListParameterMessage = new SovdBusListParametersMessage(
                    message.ReplyTo,
                    connection: Connection,
                    message.PartnerId,
                    ConnectionInformation,
                    message.ProductInformation,
                    message.ListParameterInputs,
                    nodeActors);
                listingParameters.Tell(busListParameterMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        // Stops the parameter lister child once it reports completion.
        Receive<BusListParametersCompletedMessage>(message =>
        {
            Sender.Tell(PoisonPill.Instance);
        });
        Receive<SovdBusListFaultsMessage>(message =>
        {
            try
            {
                var listingFaults = Context.CreateActor<SovdBusFaultListerActor>();
                // As with parameters, all cached nodes are passed; the requested NodeIds travel
                // separately in the same message.
                var nodeActors = NodeRepository.GetAll().Select(x => new KeyValuePair<IIso15765SovdNode, IActorRef>(x.Node, x.ActorRef)).ToDictionary();
                // The child receives a message of the same type as the request, rebuilt with the
                // bus's connection, its connection information and the node actor map.
                var busListFaultMessage = new SovdBusListFaultsMessage(
                    replyTo: message.ReplyTo,
                    connection: Connection,
                    connectionInformation: ConnectionInformation,
                    message.ProductInformation,
                    message.FaultsFilter,
                    message.ShouldReadExtendedData,
                    message.FaultIdentifiers,
                    message.ShouldReadSnapshot,
                    message.NodeIds,
                    nodeActors);
                listingFaults.Tell(busListFaultMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                Become(Idle);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<BusListFaultsCompletedMessage>(message =>
        {
            Sender.Tell(PoisonPill.Instance);
        });
        Receive<SovdBusExecuteRoutineMessage>(message =>
        {
            try
            {
                var executorActor = CreateBusRoutineExecutorActor();
                // Unlike the other handlers, this keeps the connection information and node actor
                // that came with the request and takes only the connection from the bus. No node
                // lookup is done here.
                var busExecuteRoutineMessage = new SovdBusExecuteRoutineMessage(
                    replyTo: message.ReplyTo,
                    sovdConnection: Connection,
                    message.ConnectionInformation,
                    message.ProductInformation,
                    message.PartnerId,
                    message.RoutineCode,
                    message.NodeId,
                    message.Value,
                    message.CancellationToken,
                    message.NodeActor);
                executorActor.Tell(busExecuteRoutineMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusClearFaultsMessage>(message =>
        {
            try
            {
                // ClearFaults lets the request's own connection settings take precedence over the
                // bus's.
                ClearFaults(message);
            }
            catch (Exception exception)
            {
                // Only the exception message is logged here, not the full report used by the other
                // handlers.
                LogService.Error("SovdBusClearFaultsMessage error: " + exception.Message);
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusVehicleUpdateListMessage>(message =>
        {
            try
            {
                // The vehicle update, report, certificate, CSR, time and factory handlers below
                // take only the connection from the bus plus request fields; update execution also
                // takes the connection information. On failure they log nothing and go straight to
                // HandleError.
                var lister = Context.CreateActor<SovdBusVehicleUpdateListerActor>();
                lister.Tell(new SovdBusVehicleUpdateListMessage(message.ReplyTo, Connection, message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusVehicleUpdateExecuteMessage>(message =>
        {
            try
            {
                var executor = Context.CreateActor<SovdBusVehicleUpdateExecutorActor>();
                executor.Tell(new SovdBusVehicleUpdateExecuteMessage(
                    message.ReplyTo,
                    Connection,
                    message.UpdatePackageId,
                    message.ProductInformation,
                    ConnectionInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusVehicleUpdatePushFilesMessage>(message =>
        {
            try
            {
                var executor = Context.CreateActor<SovdBusVehicleUpdatePushFilesExecutorActor>();
                executor.Tell(new SovdBusVehicleUpdatePushFilesMessage(
                    message.ReplyTo,
                    Connection,
                    message.Files,
                    message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusVehicleReportMessage>(message =>
        {
            try
            {
                var reporter = Context.CreateActor<SovdBusVehicleReportActor>();
                reporter.Tell(new SovdBusVehicleReportMessage(
                    replyTo: message.ReplyTo,
                    connection: Connection,
                    productInformation: message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusCertificateStatusMessage>(message =>
        {
            try
            {
                var statusActor = Context.CreateActor<SovdBusCertificateStatusActor>();
                statusActor.Tell(new SovdBusCertificateStatusMessage(
                    message.ReplyTo,
                    Connection,
                    message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusForceCsrMessage>(message =>
        {
            try
            {
                var forceCsrActor = Context.CreateActor<SovdBusForceCsrActor>();
                forceCsrActor.Tell(new SovdBusForceCsrMessage(
                    message.ReplyTo,
                    Connection,
                    message.Ecus,
                    message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusSetTimeMessage>(message =>
        {
            try
            {
                var timeSetter = Context.CreateActor<SovdBusTimeSetterActor>();
                timeSetter.Tell(new SovdBusSetTimeMessage(
                    message.ReplyTo,
                    Connection,
                    message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<SovdBusSetWellKnownFactoryMessage>(message =>
        {
            try
            {
                var setter = Context.CreateActor<SovdBusWellKnownFactorySetterActor>();
                setter.Tell(new SovdBusSetWellKnownFactoryMessage(
                    message.ReplyTo,
                    Connection,
                    message.WellKnownConfigUrl,
                    message.ProductInformation));
            }
            catch (Exception exception)
            {
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<BusReadProductPowerStateMessage>(message =>
        {
            // Power state is answered at once without a child actor. The answer is always Off with
            // a progress already marked completed, sent as a progress message followed by a
            // completed message to the caller.
            var singleProgress = new SingleProgress();
            singleProgress.MarkAsCompleted();
            var result = new ProductPowerStateResult
            {
                ProductPowerState = ProductPowerState.Off,
                Progress = singleProgress.Value,
            };
            message.ReplyTo.Tell(new BusReadProductPowerStateProgressMessage(singleProgress, result));
            message.ReplyTo.Tell(new BusReadProductPowerStateCompletedMessage(singleProgress));
        });
        // Write and control requests are handled by inherited methods.
        Receive<BusWriteParametersMessage>(WriteParameters);
        Receive<SovdBusControlParametersMessage>(ControlParameters);
        Receive<SovdBusMonitorParameterMessage>(message =>
        {
            try
            {
                MonitorParameters(message);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        Receive<BusResetNodeMessage>(message =>
        {
            try
            {
                var resetter = Context.CreateActor<SovdBusNodeResetterActor>();
                // Only node ids of type IIso15765NodeId are kept. A null NodeIds, or one with no
                // id of that type, leaves a null or empty list, and GetNodeActorsFromCache then
                // selects every cached node. The filtered list is also passed on to the resetter.
                var resetMessage = new SovdBusResetNodeMessage(message.ReplyTo, Connection, message.ResetType, GetNodeActorsFromCache(message.NodeIds?.OfType<IIso15765NodeId>().ToList()), message.NodeIds?.OfType<IIso15765NodeId>().ToList());
                resetter.Tell(resetMessage);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.CreateReport());
                HandleError(exception, MapperService, message.ReplyTo, Self);
            }
        });
        RegisterCacheNodeMessage();
        RegisterRemoveNodeFromCacheMessage();
        // Metadata updates run synchronously inside this actor, so other requests wait until the
        // loop over cached nodes finishes.
        Receive<BusUpdateNodesWithMetadataInformationMessage>(UpdateNodesWithMetadataInformation);
        Receive<BusIdentifyProductMessage>(message =>
        {
            // Product identification is answered from the cache alone, without a new bus listing,
            // and with no node id filter.
            ListCachedNodes(new SovdBusListNodesMessage(message.ReplyTo, ListNodesMode.OnlyCached, nodeIdList: null));
        });
        Receive<ErroredMessage>(message =>
        {
#pragma warning disable S3220 // Method calls should not resolve ambiguously to overloads
            // Registered after the specific completion handlers, so it only catches errors from
            // children that no earlier handler matched. It stops that child, and the error itself
            // is not forwarded from here.
            Sender.Tell(PoisonPill.Instance);
#pragma warning restore S3220 // Method calls should not resolve ambiguously to overloads
        });
        Receive<CompletedMessage>(message =>
        {
#pragma warning disable S3220 // Method calls should not resolve ambiguously to overloads
            // Same catch-all for completions from children that have no specific handler above,
            // such as the resetter, routine executor or update actors.
            Sender.Tell(PoisonPill.Instance);
#pragma warning restore S3220 // Method calls should not resolve ambiguously to overloads
        });
        // Disconnect handling comes from the base class and is registered last.
        RegisterDisconnectMessage();
    }

    /// <summary>
    /// Does nothing, so base-class calls leave this actor in Idle, and it keeps accepting new
    /// requests while delegated work runs.
    /// </summary>
    protected override void BecomeBusy(IActorRef actor, MessageBase message)
    {
    }

    protected override void BecomeIdle()
    {
        // Re-applying Idle rebuilds the full handler set registered above.
        Become(Idle);
    }

    protected override IActorRef CreateBusParameterWriterActor()
    {
        // Each call creates a new child. These three factories give the base class the
        // SOVD-specific writer, monitor and controller.
        return Context.CreateActor<SovdBusParameterWriterActor>();
    }

    protected override IActorRef CreateBusParameterMonitorActor()
    {
        return Context.CreateActor<SovdBusParameterMonitorActor>();
    }

    protected override IActorRef CreateBusControlParametersActor()
    {
        return Context.CreateActor<SovdBusParameterControllerActor>();
    }

    protected override MessageBase CreateBusMonitorParametersMessage(IActorRef replyTo, ISovdConnection connection, ISovdConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs, TimeSpan monitoringInterval, IReadOnlyDictionary<IIso15765SovdNode, IActorRef> nodeActors, CancellationToken cancellationToken)
    {
        // Only reorders arguments: in the SOVD message the monitoring interval comes before the
        // inputs.
        return new SovdBusMonitorParameterMessage(replyTo, connection, connectionInformation, productInformation, partnerId, monitoringInterval, monitorParameterInputs, nodeActors, cancellationToken);
    }

    protected override BusWriteParametersMessageBase CreateBusWriteParametersMessage(BusWriteParametersMessage message, IReadOnlyDictionary<INode, IActorRef> nodeCache)
    {
        return new SovdBusWriteParametersMessage(message.ReplyTo, Connection, message.PartnerId, ConnectionInformation, message.ProductInformation, message.WriteParameterInputs, nodeCache);
    }

    protected override MessageBase CreateBusControlParametersMessage(IActorRef replyTo, ISovdConnection connection, ISovdConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IControlParameterInput> controlParameterInputs, IReadOnlyDictionary<IIso15765SovdNode, IActorRef> nodeActors)
    {
        return new SovdBusControlParametersMessage(
            replyTo,
            connection: Connection,
            partnerId,
            ConnectionInformation,
            productInformation,
            controlParameterInputs,
            nodeActors);
    }

    protected override BusListNodesMessageBase<IIso15765NodeId, ISovdConnectionInformation, ISovdConnection> CreateBusListNodesMessage(IActorRef replyTo, ISovdConnection connection,
        ISovdConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve, IReadOnlyList<IIso15765NodeId>? nodeIds = null, IImmutableList<IIso15765SovdNode>? allCachedNodes = null)
    {
        // Only ids that are node names survive. A null list becomes empty, and a list mixing a
        // name id with an id of another kind yields just the name id.
        var nodeNames = nodeIds.ToEmptyIfNull().OfType<INodeName>().ToList();
        return new SovdBusListNodesMessage(replyTo, connection, connectionInformation, mode, nodeNames);
    }

    protected override KeyValuePair<IIso15765SovdNode, IActorRef> CreateKeyValuePairOfNodeAndActor(IIso15765SovdNode node)
    {
        ArgumentNullException.ThrowIfNull(node);
        // The actor name is built from the node name parts when there are any, and from the
        // physical address otherwise, with a per-type index, so it stays unique while an actor of
        // the same name parts or address, stopped by a relisting, terminates.
        var name = node.Id is INodeName nodeId
            ? $"Iso15765SovdNode_{nodeId.Family}_{nodeId.Type}_{nodeId.Position}"
            : $"Iso15765SovdNode_{node.PhysicalAddress}";
        // Example: a node whose name parts print as A, B and C, with a next index of 7, gets the
        // actor name Iso15765SovdNode_A_B_C_7.
        var actor = Context.CreateActor<Iso15765SovdNodeActor>($"{name}_{ActorNamingHelper.GetNextIndex<Iso15765SovdNodeActor>()}");
        return KeyValuePair.Create(node, actor);
    }

    protected override void UpdateNodesWithMetadataInformation(BusUpdateNodesWithMetadataInformationMessage message)
    {
        try
        {
            // One data source serves all nodes. It is built from the current connection
            // information and the request's product information.
            var dataSource = dataSourceFactory.CreateDataSource(ConnectionInformation, message.ProductInformation);
            // Only nodes of the concrete Iso15765SovdNode type are updated; other node
            // implementations in the cache are skipped.
            var nodes = NodeRepository.GetAllNodes().OfType<Iso15765SovdNode>().ToList();
            foreach (var node in nodes)
            {
                // A missing bootloader or main hardware passes null as that part number.
                var maximumResetTimes = dataSource.GetMaximumResetTimes(node.PrimaryBootloader?.PartNumber, node.MainHardware?.PartNumber);
                var mappedMaximumResetTimes = MapperService.Map<ValueObjects.NodeAggregate.IMaximumResetTimes>(maximumResetTimes);
                // Writes into the cached node object itself rather than replacing its cache entry.
                node.MaximumResetTimes = mappedMaximumResetTimes;
            }
        }
        catch (Exception ex)
        {
            // Any failure, including creating the data source, is only logged as a warning. Nodes
            // updated before the failure keep their new values, and the rest keep their old ones.
            LogService.Warn($"Failed to updated ResetTime in current nodes. ERROR: '{ex.Message}'");
        }
    }

    protected override NodeCacheRepository<IIso15765NodeId, IIso15765SovdNode, ISovdConnectionInformation> CreateNodeCacheRepository()
    {
        // Each call returns a new, empty repository.
        return new NodeCacheRepository<IIso15765NodeId, IIso15765SovdNode, ISovdConnectionInformation>();
    }

    private IActorRef CreateBusRoutineExecutorActor()
    {
        // A fresh executor is created per routine request, so concurrent routines never share one.
        return Context.CreateActor<SovdBusRoutineExecutorActor>();
    }

    private void ClearFaults(SovdBusClearFaultsMessage message)
    {
        var executor = Context.CreateActor<SovdBusFaultClearerActor>();
        // Filter nodes by NodeIds if specified
        var connectionToUse = message.SovdConnection ?? Connection;
        // A connection or connection information carried by the request overrides the bus's own.
        // Each falls back separately when null.
        var connectionInfoToUse = message.ConnectionInformation ?? ConnectionInformation;

        // Node actors are chosen from NodeIds, so a null or empty list clears faults through every
        // cached node's actor.
        var nodeActors = GetNodeActorsFromCache(message.NodeIds);
        var clearFaultsMessage = new SovdBusClearFaultsMessage(
            message.ReplyTo,
            connectionToUse,
            connectionInfoToUse,
            message.FaultIdentifiers,
            message.ProductInformation,
            message.NodeIds,
            nodeActors);
#pragma warning disable S3220 // Method calls should not resolve ambiguously to overloads
        executor.Tell(clearFaultsMessage);
#pragma warning restore S3220 // Method calls should not resolve ambiguously to overloads
    }

    private IReadOnlyDictionary<IIso15765SovdNode, IActorRef> GetNodeActorsFromCache(IReadOnlyList<IIso15765NodeId>? nodeIds)
    {
        // An empty cache returns an empty map at once, whatever ids were asked for.
        if (!NodeRepository.Any())
        {
            return new Dictionary<IIso15765SovdNode, IActorRef>();
        }

        // With ids, only the matching cached entries are kept. The map is keyed by node, and
        // ToDictionary throws if two entries share one, which reaches the calling handler's catch
        // block.
        var nodes = nodeIds.IsNullOrEmpty() ? NodeRepository.GetAll() : NodeRepository.GetByIds(nodeIds);
        return nodes.ToDictionary(x => x.Node, x => x.ActorRef);
    }
}
