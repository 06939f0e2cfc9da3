/*
 * Runs a J1939 bus as an Akka actor: it takes bus-level requests and hands each one to a new child
 * actor or builds the J1939 variant of a message for the shared base class to send. One messenger
 * coordinator child is created in the constructor and passed into every request message. An
 * acknowledge cache, replaced whole by incoming messages, is copied into lamp and fault listing
 * requests. While a product identification or lamp listing runs, the actor switches to the base
 * class's Busy state and falls back to Idle if setting the job up throws.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.Core.ActorModel.Actors.Node;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;
using ElvaRo.Core.ActorModel.Repositories;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ActorModel.Actors.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Actors.Bus.ListLamps;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using IProtocol = ElvaRo.ApciPlusWrapper.Domain.IProtocol;

namespace ElvaRo.Core.ActorModel.Actors.Bus;

/// <summary>
/// Fills in the J1939 parts of the generic CAN bus actor: node, node id and connection information
/// types, plus a node cache repository keyed by J1939 node id.
/// </summary>
internal class J1939BusActor : BusCanActorBase<IJ1939Node, IJ1939NodeId, IJ1939ConnectionInformation, NodeCacheRepository<IJ1939NodeId, IJ1939Node, IJ1939ConnectionInformation>>
{ 
    /// <summary>
    /// Created once per bus actor and handed to every request built here, so all J1939 traffic from
    /// this bus goes through this one child.
    /// </summary>
    private readonly IActorRef messengerCoordinatorActor;

    /// <summary>
    /// Starts empty and is replaced, not merged, each time a J1939AcknowledgeCacheMessage arrives.
    /// </summary>
    protected IDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache;

    public J1939BusActor(IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {
        messengerCoordinatorActor = Context.CreateActor<J1939MessengerCoordinatorActor>();
        
        acknowledgeCache = new Dictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge>();
    }

    #region Messages
    
    /// <summary>
    /// Registers the J1939 handlers before calling base.Idle(). Akka uses the first handler that
    /// matches a message's type, so these take precedence over any base handler for the same types.
    /// </summary>
    protected override void Idle()
    {
        Receive<J1939AcknowledgeCacheMessage>(message =>
        { 
            // Keeps the dictionary instance carried by the message. Requests already sent hold
            // their own immutable copies and do not see this replacement.
            acknowledgeCache = message.AcknowledgeCache;
        });
        
        Receive<BusIdentifyProductMessage>(message =>
        {
            try
            {
                J1939BusIdentifyProductMessage identifyProductMessage = new J1939BusIdentifyProductMessage(
                    message.ReplyTo,
                    messengerCoordinatorActor,
                    Connection,
                    ConnectionInformation);

                // A new identifier child is created for each request, so two identifications never
                // share one actor's state.
                var busProductIdentifier = Context.CreateActor<J1939BusProductIdentifierActor>();

                busProductIdentifier.Tell(identifyProductMessage);

                // The lambda captures this child and the original message, so Busy can tie the
                // child's outcome back to the requester.
                Become(() => Busy(busProductIdentifier, message));
            }
            catch (Exception e)
            {
                // Returns to Idle so a failed setup does not leave the actor busy. HandleError
                // then reports the exception to the requester and the parent.
                Become(Idle);

                HandleError(
                    e,
                    MapperService,
                    message.ReplyTo,
                    Self,
                    Context.Parent);
            }
        });

        Receive<BusListLampsMessage>(message =>
        {
            try
            {
                var busLampsListerActor = Context.CreateActor<J1939BusLampsListerActor>();

                // Becomes Busy before sending. An actor handles one message at a time, so the
                // child's reply cannot arrive before this handler ends, whichever order is used.
                Become(() => Busy(busLampsListerActor, message));

                // ToImmutableDictionary takes a snapshot, so the lister reads a fixed cache even
                // if the field is replaced while it runs.
                var listLampsMessage = new J1939BusListLampsMessage(
                    message.ReplyTo,
                    Connection,
                    messengerCoordinatorActor,
                    acknowledgeCache.ToImmutableDictionary());

                busLampsListerActor.Tell(listLampsMessage);
            }
            catch (Exception e)
            {
                Become(Idle);

                HandleError(
                    e,
                    MapperService,
                    message.ReplyTo,
                    Self,
                    Context.Parent);
            }
        });
        
        // Adds the base class's shared handlers after the J1939-specific ones.
        base.Idle();
    }
    
    protected override BusListNodesMessageBase<IJ1939NodeId, IJ1939ConnectionInformation, IConnection> CreateBusListNodesMessage(
        IActorRef replyTo,
        IConnection connection,
        IJ1939ConnectionInformation connectionInformation,
        ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IJ1939NodeId>? nodeIds = null,
        IImmutableList<IJ1939Node>? allCachedNodes = null)
    {
        // The cached nodes argument is not passed on. The J1939 message receives the coordinator,
        // connection data, mode and optional node ids.
        return new J1939BusListNodesMessage(
            replyTo,
            messengerCoordinatorActor,
            connection,
            connectionInformation,
            mode,
            nodeIds);
    }
    
    protected override KeyValuePair<IJ1939Node, IActorRef> CreateKeyValuePairOfNodeAndActor(IJ1939Node node)
    {
        // The name joins the node's source address with an index from ActorNamingHelper. Akka
        // throws if two sibling actors share a name, so this pair must differ for every node actor
        // created here.
        return new KeyValuePair<IJ1939Node, IActorRef>(
            node,
            Context.CreateActor<J1939NodeActor>($"J1939Node_{node.Id.SourceAddress}_{ActorNamingHelper.GetNextIndex<J1939NodeActor>()}"));
    }
    
    protected override BusClearFaultsMessageBase<IJ1939Node, IJ1939NodeId, IJ1939ConnectionInformation, IConnection> CreateBusClearFaultsMessage(
        IActorRef replyTo,
        IConnection connection,
        IJ1939ConnectionInformation connectionInformation,
        IProductInformation productInformation,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        IReadOnlyList<IJ1939NodeId> nodeIds)
    {
        // Stays null when no node ids are given.
        IReadOnlyList<IJ1939Node>? nodes = null;
        
        if (!nodeIds.IsNullOrEmpty())
        {
            // Maps ids to cache entries and drops entries whose Node is null. For example, three
            // ids where one entry has no Node give a list of two nodes.
            nodes = NodeRepository
                .GetByIds(nodeIds)
                .Where(nodeCache => nodeCache.Node is not null)
                .Select(nodeCache =>
                {
                    return nodeCache.Node;
                })
                .ToList();
        }
        
        // The cast requires the incoming list to really be an
        // IReadOnlyList<IJ1939FaultIdentifier>. Otherwise it throws InvalidCastException, and the
        // base class sees that as a failure to build the message.
        return new J1939BusClearFaultsMessage(
            replyTo,
            messengerCoordinatorActor,
            (IReadOnlyList<IJ1939FaultIdentifier>)faultIdentifiers,
            nodes,
            connection,
            connectionInformation,
            productInformation);
    }
    
    protected override BusListFaultsMessageBase<IJ1939Node, IJ1939NodeId> CreateBusListFaultsMessage(
        IActorRef replyTo,
        IJ1939ConnectionInformation connectionInformation,
        IProductInformation productInformation,
        IConnection connection,
        FaultStatusFilter faultsFilter,
        bool shouldReadExtendedData,
        IReadOnlyList<IFaultIdentifier>? faultIdentifiers,
        bool shouldReadSnapshot,
        IReadOnlyDictionary<IJ1939Node, IActorRef> nodes,
        IReadOnlyList<IJ1939NodeId>? nodeIds)
    {
        // Passes a snapshot of the acknowledge cache along with the node-to-actor map and optional
        // fault identifiers, so the lister can use cached acknowledges.
        return new J1939BusListFaultsMessage(
            replyTo,
            messengerCoordinatorActor,
            acknowledgeCache.ToImmutableDictionary(),
            nodes,
            faultIdentifiers,
            connection);
    }
    
    protected override BusListParametersMessage CreateBusListParametersMessage(
        IActorRef replyTo,
        IConnection connection,
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        string partnerId,
        IReadOnlyList<IListParameterInput> listParameterInputs,
        IReadOnlyDictionary<INode, IActorRef> nodeActors,
        bool disableDtcControl = false,
        bool ignoreMswPresence = false)
    {
        // Passes only the inputs, the connection data and the coordinator. Node actors and the DTC
        // and MSW flags are not part of the J1939 message.
        return new BusJ1939ListParametersMessage(
            replyTo,
            connection,
            connectionInformation,
            productInformation,
            messengerCoordinatorActor,
            listParameterInputs);
    }
    
    protected override BusExecuteRoutineMessage<IJ1939NodeId> CreateBusExecuteRoutineMessage(
        IActorRef nodeActor,
        IConnection connection,
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        BusExecuteRoutineMessage<IJ1939NodeId> message)
    {
        // Only routines flagged IsBendix are supported. Any other routine throws
        // NotSupportedException before any adapter work starts.
        if (!message.IsBendix)
        {
            throw new NotSupportedException();
        }
        
        // More info aboouut UDS
        // https://www.csselectronics.com/pages/uds-protocol-tutorial-unified-diagnostic-services
        
        var protocol = MapperService.Map<IProtocol>(ConnectionInformation.VendorConnectionInformation.Protocol);
        
        // Begins from the adapter's default settings for the mapped protocol and overrides only
        // speed and channel from the bus's own vendor connection information.
        var adapterSettings = connection
            .Adapter
            .GetDefaultAdapterSettings(protocol);
        
        adapterSettings.UpdateInformation(
            ConnectionInformation.VendorConnectionInformation.Speed,
            (int)ConnectionInformation.VendorConnectionInformation.Channel);
        
        LogService.Info("Connecting to Iso15765 on channel 2");
        
        // Opens a second connection on the same adapter. The routine message carries this one, not
        // the connection passed in.
        var newConnection = connection
            .Adapter
            .Connect(protocol, adapterSettings);
        
        // Rebuilds the routine from the message's fields, including IsBendix, which is always true
        // by this point.
        var routine = new Routine<IJ1939NodeId>(
            message.RoutineCode,
            message.Pcmd,
            message.NodeId,
            message.Value,
            message.RequiresManualStop,
            message.IsBendix);

        // Copies the requester, partner id and cancellation token from the incoming message and
        // adds the new connection and the target node actor.
        return new BusExecuteRoutineMessage<IJ1939NodeId>(
            message.ReplyTo,
            newConnection,
            connectionInformation,
            productInformation,
            message.PartnerId,
            routine,
            message.CancellationToken,
            nodeActor);
    }
    
    protected override BusWriteNodeMessageBase<IJ1939Node, IJ1939ConnectionInformation> CreateBusWriteNodeMessage(
        IActorRef replyTo,
        IConnection connection,
        IWriteNodeInput writeNodeInput,
        IProductInformation productInformation,
        IReadOnlyList<IJ1939Node> allNodes,
        string partnerId)
    {
        // Writing nodes always throws NotSupportedException on this bus.
        throw new NotSupportedException();
    }
    
    protected override BusMonitorParametersMessage<IJ1939Node> CreateBusMonitorParametersMessage(
        IActorRef replyTo,
        IConnection connection,
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        string partnerId,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs,
        TimeSpan monitoringInterval,
        IReadOnlyDictionary<IJ1939Node, IActorRef> nodeActors,
        CancellationToken cancellationToken)
    {
        // Uses the generic monitor message with J1939 nodes. Unlike the other builders, no J1939
        // coordinator is involved.
        return new BusMonitorParametersMessage<IJ1939Node>(
            replyTo,
            connection,
            partnerId,
            connectionInformation,
            productInformation,
            cancellationToken,
            monitoringInterval,
            monitorParameterInputs,
            nodeActors);
    }
    
    /// <summary>
    /// The base class calls this to get its NodeRepository, which starts empty here.
    /// </summary>
    protected override NodeCacheRepository<IJ1939NodeId, IJ1939Node, IJ1939ConnectionInformation> CreateNodeCacheRepository()
    {
        return new NodeCacheRepository<
            IJ1939NodeId,
            IJ1939Node,
            IJ1939ConnectionInformation>();
    }
    #endregion
}
