/*
 * Runs one diagnostic bus as an actor that moves between not-connected, connecting, connected and
 * disconnecting behaviours. Subclasses supply the connecting behaviour, how busy and idle states
 * are entered, the node cache, and the per-operation messages. Each request (list nodes, write,
 * monitor or control parameters) is handed to a freshly created worker actor, together with a
 * snapshot of the cached nodes and their actors. The connection and its information are stored
 * only through the Update methods. Monitor workers sit in WorkingActors and are stopped together
 * on disconnect.
 */
using Akka.Actor;
using AutoMapper;
using ElvaRo.Core.ActorModel.Actors.Bus.Connect;
using ElvaRo.Core.ActorModel.Actors.Bus.Disconnect;
using ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.Disconnect;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Node;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;

namespace ElvaRo.Core.ActorModel.Actors.Bus;

/// <summary>
/// The node, node id, connection information, connection and cache types are bound together here,
/// so each concrete bus picks one consistent set and the cache holds nodes of the same id and
/// connection type the bus uses.
/// </summary>
internal abstract class BusActorBase<TNode, TNodeId, TConnectionInformation, TConnection, TNodeCacheRepository> :
    ProdComActorBase
    where TNode : INode<TNodeId, TConnectionInformation>
    where TNodeId : INodeId
    where TConnectionInformation : IConnectionInformation
    where TConnection : IDisposable
    where TNodeCacheRepository : INodeCacheRepository<TNodeId, TNode, TConnectionInformation>
{
    /// <summary>
    /// Built in the base constructor through the abstract factory. That call runs before the
    /// derived constructor body, so the factory cannot depend on fields that the derived
    /// constructor assigns.
    /// </summary>
    protected TNodeCacheRepository NodeRepository;
    protected readonly IMapperService MapperService;
    protected readonly ILogService LogService;
    /// <summary>
    /// The most recently started monitor worker. It is cleared on disconnect, and
    /// IsMonitoringParameters checks it against WorkingActors rather than trusting it alone.
    /// </summary>
    private IActorRef monitorParametersActor;

    public BusActorBase(IMapperService mapperService, ILogService logService)
    {
        MapperService = mapperService;
        LogService = logService;
        NodeRepository = CreateNodeCacheRepository();
    }

    /// <summary>
    /// Stays at its default until a subclass calls UpdateConnectionInformation. The connector and
    /// lister factories below match on its runtime type, so a null or unknown value throws
    /// ArgumentOutOfRangeException there.
    /// </summary>
    protected TConnectionInformation ConnectionInformation { get; private set; }

    protected TConnection Connection { get; private set; }

    /// <summary>
    /// Worker actors whose lifetime this bus owns. A disconnect sends each a PoisonPill and empties
    /// the list, and cache-removal requests are accepted only from actors in it.
    /// </summary>
    protected readonly List<IActorRef> WorkingActors = new List<IActorRef>();

    #region IDLE/Connecting/Connected state :
    protected abstract void Connecting(IActorRef busConnectorActor);

    protected abstract void BecomeBusy(IActorRef actor, MessageBase message);

    protected abstract void BecomeIdle();

    #region Datalink Functions
    /// <summary>
    /// Chooses between the cache and a physical scan by mode. Every exception, including the ones
    /// the two helpers report and rethrow, stops here: it is logged and passed to HandleError for
    /// the requester instead of leaving the receive handler.
    /// </summary>
    protected void ListNodes(
        BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection> message,
        bool shouldBecomeBusy = false)
    {
        try
        {
            switch (message.Mode)
            {
                // This guarded case must come before the unguarded Resolve case. Resolve is served
                // from the cache only when a repository exists and its State is Cached, and falls
                // through to a physical scan otherwise.
                case ListNodesMode.Resolve
                    when NodeRepository != null && NodeRepository.State == CacheState.Cached:
                    ListCachedNodes(message);
                    break;
                case ListNodesMode.Resolve:
                    ListPhysicalNodes(message, shouldBecomeBusy);
                    break;
                case ListNodesMode.ForcePhysical:
                    ListPhysicalNodes(message, shouldBecomeBusy);
                    break;
                case ListNodesMode.ForceCache:
                    LogService.Info($"Getting {typeof(TNode).Name} nodes from cache");
                    ListCachedNodes(message);
                    break;
                default:
                {
                    // Any other mode value throws, and the catch below turns that into an error
                    // reply.
                    throw new NotSupportedException($"{message.Mode} is NOT Supported.");
                }
            }
        }
        catch (Exception exception)
        {
            LogService.Error(exception.CreateReport());
            HandleError(exception, MapperService, message.ReplyTo, Self);
        }
    }

    /// <summary>
    /// Streams the cache to the requester: first an empty progress, then one progress message
    /// carrying each node, then a completed message. A null or empty NodeIds list means all cached
    /// nodes.
    /// </summary>
    protected void ListCachedNodes(BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection> message)
    {
        var progress = new SingleProgress();
        var replyTo = message.ReplyTo;
        var requestedNodeIds = message.NodeIds;
        try
        {
            replyTo.Tell(new BusListNodesProgressMessage(EmptyProgress.Instance));
            var cachedNodes = requestedNodeIds.IsNullOrEmpty()
                ? NodeRepository.GetAll().Select(x => x.Node).ToList()
                : NodeRepository.GetByIds(requestedNodeIds).Select(n => n.Node).ToList();
            // Each node adds an equal share of 100. For example, 3 nodes give floor(100/3) = 33,
            // so progress reads 33, 66 and 99 before MarkAsCompleted sets completion.
            var incrementValue = (uint)Math.Floor((double)100 / cachedNodes.Count);
            foreach (var node in cachedNodes)
            {
                progress.UpdateProgress(progress.Value + incrementValue);
                var result = new ListNodesResult { Node = node };
                var progressMessage = new BusListNodesProgressMessage(progress, result);
                replyTo.Tell(progressMessage);
            }

            LogService.Info($"Completed with these nodes read: {string.Join(',', cachedNodes)}");
            progress.MarkAsCompleted();
            replyTo.Tell(new BusListNodesCompletedMessage(progress));
        }
        catch (Exception exception)
        {
            // Reports with the progress reached so far, then rethrows so ListNodes also sees the
            // failure.
            HandleError(progress, exception, MapperService, replyTo, Self);
            throw;
        }
    }

    /// <summary>
    /// Prepares the cache for a fresh physical scan, then hands the scan to a new lister actor. If
    /// CanBeExecutedInParallel refuses, it returns without any reply.
    /// </summary>
    protected void ListPhysicalNodes(
        BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection> message,
        bool shouldBecomeBusy = false)
    {
        try
        {
            if (!CanBeExecutedInParallel(nameof(ListPhysicalNodes), message))
            {
                return;
            }

            // Capacity matches the request size. The list receives the requested ids that were
            // cached, followed by the requested ids that were missing.
            var requestedNodeIds = new List<TNodeId>(capacity: message.NodeIds?.Count ?? 0);
            var cachedNodes = new List<TNode>();
            if (NodeRepository.Any())
            {
                var cachedNodesiter = NodeRepository.GetAll();
                // The snapshot is taken before any entry is cleared or deleted, so the lister
                // still receives every node that was cached when the request arrived.
                cachedNodes = [.. cachedNodesiter.Select(x => x.Node)];
                var actorRefs = cachedNodesiter.Select(x => x.ActorRef).ToList();
                // With no specific ids, the whole cache is discarded: every node actor is stopped
                // and the repository is cleared.
                if (message.NodeIds.IsNullOrEmpty())
                {
                    foreach (var actorRef in actorRefs)
                    {
                        actorRef.Tell(PoisonPill.Instance);
                    }

                    LogService.Info("Clear cache");
                    NodeRepository.Clear();
                }
                else
                {
                    var cachedThatRequestedIter = cachedNodesiter.Where(cached =>
                        message.NodeIds.Any(requested => requested.Equals(cached.Id)));

                    LogService.Debug($"Cached node IDs: {string.Join(',', cachedThatRequestedIter.Select(x => x.Id))}");

                    // Except compares by id equality and drops duplicates. For example, request
                    // [A, B, C] with A and C cached gives missing [B], so the lister is asked for
                    // [A, C, B].
                    var missingNodeIds = message.NodeIds
                        .Except(cachedThatRequestedIter.Select(x => x.Id))
                        .ToList();

                    LogService.Debug($"Missing requested node IDs: {string.Join(',', missingNodeIds)}");

                    // Each requested node that is already cached loses its actor and its entry, so
                    // the scan re-creates it through BusAddNodeToCacheMessage.
                    foreach (var node in cachedThatRequestedIter)
                    {
                        requestedNodeIds?.Add(node.Id);

                        node.ActorRef.Tell(PoisonPill.Instance);
                        NodeRepository.Delete(node.Id);
                    }

                    requestedNodeIds?.AddRange(missingNodeIds);
                }
            }

            var busNodesLister = CreateBusNodeLister(ConnectionInformation);
            // Callers decide whether the lister counts as busy work; when it does, BecomeBusy must
            // run before the request is told to the lister.
            if (shouldBecomeBusy)
            {
                BecomeBusy(busNodesLister, message);
            }

            var busListNodesMessage = CreateBusListNodesMessage(message.ReplyTo, Connection, ConnectionInformation,
                message.Mode, requestedNodeIds, cachedNodes.ToImmutableList());
            busNodesLister.Tell(busListNodesMessage);
        }
        catch (Exception exception)
        {
            HandleError(exception, MapperService, message.ReplyTo, Self);
            throw;
        }
    }

    protected abstract BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection> CreateBusListNodesMessage(
        IActorRef replyTo, TConnection connection, TConnectionInformation connectionInformation,
        ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<TNodeId> nodeIds = null, IImmutableList<TNode> allCachedNodes = null);
    #endregion

    #region WriteParameter
    protected abstract IActorRef CreateBusParameterWriterActor();

    protected abstract BusWriteParametersMessageBase CreateBusWriteParametersMessage(BusWriteParametersMessage message,
        IReadOnlyDictionary<INode, IActorRef> nodeCache);

    /// <summary>
    /// Enters the busy state with the writer before telling it anything. On failure it goes back to
    /// idle before reporting, so the bus is not left busy with a worker that never started.
    /// </summary>
    protected void WriteParameters(BusWriteParametersMessage message)
    {
        try
        {
            var busParameterWriterActor = CreateBusParameterWriterActor();
            BecomeBusy(busParameterWriterActor, message);

            // ToDictionary throws on duplicate keys, which the catch then reports as a write
            // error.
            var nodeCache = NodeRepository.GetAll()
                .ToDictionary(x => (INode)x.Node, x => x.ActorRef);

            var nodeMessage = CreateBusWriteParametersMessage(message, nodeCache);
            busParameterWriterActor.Tell(nodeMessage);
        }
        catch (Exception exception)
        {
            LogService.Error(exception.CreateReport());
            BecomeIdle();
            HandleError(exception, MapperService, message.ReplyTo, Self);
        }
    }
    #endregion

    #region MonitorParameter
    protected abstract IActorRef CreateBusParameterMonitorActor();

    protected abstract MessageBase CreateBusMonitorParametersMessage(IActorRef replyTo, TConnection connection,
        TConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs, TimeSpan monitoringInterval,
        IReadOnlyDictionary<TNode, IActorRef> nodeActors, CancellationToken cancellationToken);

    /// <summary>
    /// True only while the monitor worker is still tracked. After a disconnect clears both fields
    /// this returns false.
    /// </summary>
    protected bool IsMonitoringParameters() => monitorParametersActor is not null &&
                                               WorkingActors.Contains(monitorParametersActor);

    /// <summary>
    /// Monitoring runs alongside other work: its actor is tracked as a working actor (and as the
    /// monitor) from the moment it is told to start until it reports back.
    /// </summary>
    protected void MonitorParameters(BusMonitorParametersMessageBase<TNode> message)
    {
        try
        {
            // The message is built before the monitor actor exists, so a failure here leaves no
            // actor created and no entry in WorkingActors.
            var nodeActors = NodeRepository.GetAll()
                .ToDictionary(na => na.Node, na => na.ActorRef);
            MessageBase nodeMessage = CreateBusMonitorParametersMessage(message.ReplyTo, Connection,
                ConnectionInformation, message.ProductInformation, message.PartnerId,
                message.MonitorParameterInputs, message.MonitoringInterval, nodeActors, message.CancellationToken);

            // The actor is registered in WorkingActors before it receives its message, so a
            // disconnect that follows still stops it. A second call replaces the field, but the
            // earlier actor stays in the list.
            monitorParametersActor = CreateBusParameterMonitorActor();
            WorkingActors.Add(monitorParametersActor);
            monitorParametersActor.Tell(nodeMessage);
        }
        catch (Exception exception)
        {
            LogService.Error(exception.CreateReport());
            HandleError(exception, MapperService, message.ReplyTo, Self);
        }
    }
    #endregion

    #region ControlParameter
    protected abstract IActorRef CreateBusControlParametersActor();

    protected abstract MessageBase CreateBusControlParametersMessage(IActorRef replyTo, TConnection connection,
        TConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
        IReadOnlyList<IControlParameterInput> controlParameterInputs, IReadOnlyDictionary<TNode, IActorRef> nodeActors);

    /// <summary>
    /// Unlike writing, this neither enters the busy state nor tracks the control actor in
    /// WorkingActors, so a disconnect does not send it a PoisonPill.
    /// </summary>
    protected void ControlParameters(BusControlParametersMessageBase<TNode> message)
    {
        try
        {
            var busParameterControlActor = CreateBusControlParametersActor();

            var dictionary = NodeRepository.GetAll()
                .ToDictionary(na => na.Node, na => na.ActorRef);
            MessageBase nodeMessage = CreateBusControlParametersMessage(message.ReplyTo, Connection,
                ConnectionInformation, message.ProductInformation, message.PartnerId,
                message.ControlParameterInputs, dictionary);
            busParameterControlActor.Tell(nodeMessage);
        }
        catch (Exception exception)
        {
            LogService.Error(exception.CreateReport());

            HandleError(exception, MapperService, message.ReplyTo, Self);
        }
    }
    #endregion

    protected abstract KeyValuePair<TNode, IActorRef> CreateKeyValuePairOfNodeAndActor(TNode node);

    private void AddNode(BusAddNodeToCacheMessage<TNode> message)
    {
        // A node read again while it is cached (a write's re-list) keeps its actor and replaces its entry, so
        // the node does not get a second actor beside the first.
        var cachedActor = NodeRepository.GetByIds([message.Node.Id]).Select(item => item.ActorRef).FirstOrDefault();
        NodeRepository.Delete(message.Node.Id);
        var nodeAndActor = cachedActor is null
            ? CreateKeyValuePairOfNodeAndActor(message.Node)
            : KeyValuePair.Create(message.Node, cachedActor);
        NodeRepository.Add(nodeAndActor.Key, nodeAndActor.Value);
        // The node actor, new or reused, is told the entry it now represents, so a reused actor
        // picks up the re-read node data.
        nodeAndActor.Value.Tell(new NodeCacheInformationMessage<TNode>(nodeAndActor.Key));
    }

    /// <summary>
    /// The actor stopped here is the working actor that asked for the removal, not the node's own
    /// actor.
    /// </summary>
    private void RemoveNodeFromCache(IActorRef busyWorkingActor, BusRemoveNodeFromCacheMessage<TNodeId> message)
    {
        NodeRepository.Delete(message.NodeId);
        busyWorkingActor.Tell(PoisonPill.Instance);
    }

    protected abstract TNodeCacheRepository CreateNodeCacheRepository();

    /// <summary>
    /// The behaviour switch happens before the connect message is forwarded, so the connector's
    /// reply is handled by the subclass's Connecting behaviour.
    /// </summary>
    private void ConnectBus(BusConnectMessageBase<TConnectionInformation> message)
    {
        var busConnectorActor = CreateBusConnectorActor(message.ConnectionInformation);
        Become(() => Connecting(busConnectorActor));
        busConnectorActor.Tell(message);
    }

    private IActorRef CreateBusConnectorActor(IConnectionInformation connectionInformation)
    {
        // Only these four connection-information kinds are recognised; anything else, including
        // null, throws.
        var busConnectorActor = connectionInformation switch
        {
            IIso15765CanConnectionInformation =>
                Context.CreateActor<Iso15765BusConnectorActor>(),
            IJ1587ConnectionInformation =>
                Context.CreateActor<J1587BusConnectorActor>(),
            IJ1939ConnectionInformation =>
                Context.CreateActor<J1939BusConnectorActor>(),
            ISovdConnectionInformation =>
                Context.CreateActor<SovdBusConnectorActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
        return busConnectorActor;
    }

    private IActorRef CreateBusNodeLister(IConnectionInformation connectionInformation)
    {
        // Cases are tested in order, so an object implementing several of these interfaces gets
        // the first matching lister.
        var busDatalinkActor = connectionInformation switch
        {
            ISovdConnectionInformation =>
                Context.CreateActor<SovdBusNodeListerActor>(),
            IIso15765ConnectionInformation =>
                Context.CreateActor<Iso15765BusNodeListerActor>(),
            IJ1587ConnectionInformation =>
                Context.CreateActor<J1587BusNodeListerActor>(),
            IJ1939ConnectionInformation =>
                Context.CreateActor<J1939BusNodeListerActor>(),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
        };
        return busDatalinkActor;
    }

    protected void UpdateConnectionInformation(TConnectionInformation connectionInformation)
    {
        ConnectionInformation = connectionInformation;
    }

    protected void UpdateConnection(TConnection connection)
    {
        Connection = connection;
    }

    /// <summary>
    ///  Indicates whether a specific action can be executed in parallel in the current state of the actor.
    /// </summary>
    /// <param name="methodName">Name of the method</param>
    /// <param name="message">Incoming message</param>
    /// <returns>True if can be done</returns>
    protected virtual bool CanBeExecutedInParallel(string methodName, MessageBase message) => true;

    /// <summary>
    /// Default is a no-op hook; subclasses override it when they handle metadata updates.
    /// </summary>
    protected virtual void UpdateNodesWithMetadataInformation(BusUpdateNodesWithMetadataInformationMessage message){}
    #endregion IDLE state.

    #region CONNECTED state.
    /// <summary>
    /// Like all Receive registrations, this takes effect only when called while a behaviour is
    /// being set up, such as inside a Become callback.
    /// </summary>
    protected void RegisterCacheNodeMessage()
    {
        Receive<BusAddNodeToCacheMessage<TNode>>(AddNode);
    }

    protected void RegisterRemoveNodeFromCacheMessage()
    {
        Receive<BusRemoveNodeFromCacheMessage<TNodeId>>(message =>
        {
            // First throws InvalidOperationException when the sender is not a tracked working
            // actor, so removal requests from other actors fail instead of being applied.
            var busyWorkingActor = WorkingActors.First(workingActor => workingActor.Equals(Sender));
            RemoveNodeFromCache(busyWorkingActor, message);
        });
    }

    /// <summary>
    /// Switches to Disconnecting, hands the current connection to a new disconnector, then stops
    /// the optional busy worker and every tracked worker. Afterwards IsMonitoringParameters returns
    /// false.
    /// </summary>
    protected void RegisterDisconnectMessage(IActorRef busyWorkingActor = null)
    {
        Receive<BusDisconnectMessage<TConnection>>(message =>
        {
            var busDisconnectorActor = Context.CreateActor<BusDisconnectorActor<TConnection>>();
            Become(() => Disconnecting(busDisconnectorActor));
            busDisconnectorActor.Tell(new BusDisconnectMessage<TConnection>(Connection, message.ReplyTo));
            busyWorkingActor?.Tell(PoisonPill.Instance);

            WorkingActors.ForEach(actor => actor.Tell(PoisonPill.Instance));
            WorkingActors.Clear();
            monitorParametersActor = null;
        });
    }
    #endregion CONNECTED state.

    #region DISCONNECTING state.
    /// <summary>
    /// Handlers are tried in registration order, so the completion and error cases must come before
    /// the catch-all IMessage reply. Completion leads to NotConnected, while an error returns to
    /// the subclass's idle state. Either way the disconnector is stopped afterwards.
    /// </summary>
    protected void Disconnecting(IActorRef busDiconnectorActor)
    {
        Receive<BusDisconnectCompletedMessage>(message =>
        {
            if (WorkingActors.Contains(Sender))
            {
                WorkingActors.Remove(Sender);
            }
            Become(NotConnected);
            busDiconnectorActor.Tell(PoisonPill.Instance);
        });

        Receive<ErroredMessage>(message =>
        {
            if (WorkingActors.Contains(Sender))
            {
                WorkingActors.Remove(Sender);
            }
            BecomeIdle();
            busDiconnectorActor.Tell(PoisonPill.Instance);
        });

        // Every other message during disconnection gets an ErroredMessage with completed progress,
        // so requesters are answered rather than left waiting.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new ErroredMessage(new DisconnectionOnGoingException(),
                CompletedProgress.Instance));
        });
    }
    #endregion DISCONNECTING state.

    #region NOT CONNECTED state.
    protected void NotConnected()
    {
        // Only a connect request is served here, and it must come before the IMessage catch-all
        // below.
        Receive<BusConnectMessageBase<TConnectionInformation>>(ConnectBus);

        // Any other message is answered with an InvalidStateMessage naming this state and the
        // rejected message type.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, "NotConnected",
                "Bus is NOT connected. " + message.GetType().Name));
        });
    }
    #endregion NOT CONNECTED.
}
