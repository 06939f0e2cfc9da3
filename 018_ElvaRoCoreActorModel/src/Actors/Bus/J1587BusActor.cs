/*
 * Runs J1587 bus work by extending the generic CAN bus actor base with J1587 node, MID and
 * connection types. Its overrides build J1587 message types and a node cache keyed by MID. In Idle
 * it adds handlers for product identification, broadcast setting, node normal mode and lamp
 * listing before the base handlers. Each of the last three creates a child worker, sends it a
 * rebuilt message carrying this bus's Connection, and switches to Busy with that child. If a step
 * throws, it returns to Idle and reports through HandleError.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.ListLamps;
using ElvaRo.Core.ActorModel.Actors.Bus.SetBroadcast;
using ElvaRo.Core.ActorModel.Actors.Bus.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Actors.Node;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.Bus.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Repositories;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

namespace ElvaRo.Core.ActorModel.Actors.Bus;

internal class J1587BusActor(IMapperService mapperService, ILogService logService)
    : BusCanActorBase<IJ1587Node, IMid, IJ1587ConnectionInformation, NodeCacheRepository<IMid, IJ1587Node, IJ1587ConnectionInformation>>(mapperService, logService)
{
    /// <summary>
    /// Builds the J1587 list-nodes message from the reply target, connection, connection
    /// information, mode and requested node ids.
    /// </summary>
    protected override BusListNodesMessageBase<IMid, IJ1587ConnectionInformation, IConnection> CreateBusListNodesMessage(IActorRef replyTo, IConnection connection, IJ1587ConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IMid>? nodeIds = null, IImmutableList<IJ1587Node>? allCachedNodes = null)
    {
        return new J1587BusListNodesMessage(replyTo, connection, connectionInformation, mode, nodeIds);
    }

    protected override void Idle()
    {
        // An identify-product request is answered by handing ListCachedNodes a list-nodes message
        // built from the requester alone.
        Receive<BusIdentifyProductMessage>(m => ListCachedNodes(new J1587BusListNodesMessage(m.ReplyTo)));
        Receive<BusSetBroadcastMessage>(OnSetBroadcast);
        Receive<J1587BusSetNodeNormalModeMessage>(OnSetNodeNormalMode);
        Receive<BusListLampsMessage>(OnListLamps);
        // The J1587 handlers are registered before the base ones, so Akka's in-order matching
        // tries them first for message types both declare.
        base.Idle();
    }
    /// <summary>
    /// Creates one child node actor for the given node and pairs the two.
    /// </summary>
    protected override KeyValuePair<IJ1587Node, IActorRef> CreateKeyValuePairOfNodeAndActor(IJ1587Node node)
    {
        // The actor name includes the MID and a per-type index, so a node read again gets a name of
        // its own while the actor its relisting stopped may still be terminating.
        var nodeActor = Context.CreateActor<J1587NodeActor>($"J1587Node_MID{node.Id.Value}_{ActorNamingHelper.GetNextIndex<J1587NodeActor>()}");
        return new KeyValuePair<IJ1587Node, IActorRef>(node, nodeActor);
    }
    protected override BusClearFaultsMessageBase<IJ1587Node, IMid, IJ1587ConnectionInformation, IConnection> CreateBusClearFaultsMessage(
        IActorRef replyTo, IConnection connection, IJ1587ConnectionInformation connectionInformation, IProductInformation productInformation, 
        IReadOnlyList<IFaultIdentifier> faultIdentifiers, IReadOnlyList<IMid> nodeIds)
    {
        // Chooses the nodes whose faults are cleared: the requested ids when any resolve to a
        // cached node, otherwise every cached node.
        List<IJ1587Node>? allNodes = null;
        if (!nodeIds.IsNullOrEmpty())
        {
            // Requested ids whose cache entry holds no node are dropped here.
            allNodes = NodeRepository.GetByIds(nodeIds).Where(nodeCache => nodeCache.Node is not null).Select(nodeCache => nodeCache.Node!).ToList();
        }
        // This also covers requested ids that all resolved to null nodes. For example, a request
        // for one MID whose cache entry has no node yields an empty list, so the clear goes to all
        // cached nodes.
        if (allNodes.IsNullOrEmpty())
        {
            // Like the filtered branch above, this skips cache entries whose node is null.
            allNodes = NodeRepository.GetAll().Where(n => n.Node is not null).Select(n => n.Node!).ToList();
        }
        // The fault identifiers must at runtime be a list of J1587 fault identifiers, or this cast
        // throws. allNodes is non-null by now because the fallback branch always assigns it.
        return new J1587BusClearFaultsMessage(replyTo, (IReadOnlyList<IJ1587FaultIdentifier>)faultIdentifiers, allNodes!, connection, connectionInformation, productInformation);
    }
    protected override BusListFaultsMessageBase<IJ1587Node, IMid> CreateBusListFaultsMessage(IActorRef replyTo, IJ1587ConnectionInformation connectionInformation, IProductInformation productInformation, IConnection connection, FaultStatusFilter faultsFilter, bool shouldReadExtendedData, IReadOnlyList<IFaultIdentifier> faultIdentifiers, bool shouldReadSnapshot, IReadOnlyDictionary<IJ1587Node, IActorRef> nodeActors, IReadOnlyList<IMid> nodeIds)
    {
        // Uses the same J1587 fault-identifier cast as the clear-faults factory and passes on the
        // node-actor map and the requested node ids.
        return new J1587BusListFaultsMessage(replyTo, connectionInformation, productInformation, connection, faultsFilter, (IReadOnlyList<IJ1587FaultIdentifier>)faultIdentifiers, shouldReadSnapshot, nodeActors, shouldReadExtendedData, nodeIds);
    }
    protected override BusListParametersMessage CreateBusListParametersMessage(IActorRef replyTo, IConnection connection, IConnectionInformation connectionInformation,
        IProductInformation productInformation, string partnerId, IReadOnlyList<IListParameterInput> listParameterInputs, IReadOnlyDictionary<INode, IActorRef> nodeActors, bool disableDtcControl = false, bool ignoreMswPresence = false)
    {
        // The DTC-control and MSW-presence flags are passed by name.
        return new BusListParametersMessage(replyTo, connection, partnerId, connectionInformation, productInformation, listParameterInputs, nodeActors,
            disableDtcControl: disableDtcControl, ignoreMswPresence: ignoreMswPresence);
    }
    protected override BusExecuteRoutineMessage<IMid> CreateBusExecuteRoutineMessage(IActorRef nodeActor, IConnection connection, IConnectionInformation connectionInformation,
        IProductInformation productInformation, BusExecuteRoutineMessage<IMid> message)
    {
        // Rebuilds the routine from the incoming message's fields so that it can travel with the
        // target node actor.
        var routine = new Routine<IMid>(message.RoutineCode, message.Pcmd, message.NodeId, message.Value, message.RequiresManualStop, message.IsBendix);
        // The new message keeps the original reply target, partner id and cancellation token but
        // takes this bus's connection and the chosen node actor.
        return new BusExecuteRoutineMessage<IMid>(message.ReplyTo, connection, connectionInformation, productInformation, message.PartnerId, routine, message.CancellationToken, nodeActor);
    }
    protected override BusWriteNodeMessageBase<IJ1587Node, IJ1587ConnectionInformation> CreateBusWriteNodeMessage(IActorRef replyTo, IConnection connection, IWriteNodeInput writeNodeInput, IProductInformation productInformation, IReadOnlyList<IJ1587Node> allNodes, string partnerId)
    {
        // The connection information comes from the actor's own ConnectionInformation property,
        // since no parameter supplies it.
        return new J1587BusWriteNodeMessage(replyTo, partnerId, writeNodeInput, productInformation, allNodes, connection, ConnectionInformation);
    }
    protected override BusMonitorParametersMessage<IJ1587Node> CreateBusMonitorParametersMessage(IActorRef replyTo, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation,
        string partnerId, IReadOnlyList<IMonitorParameterInput> monitorParameterInputs, TimeSpan monitoringInterval, IReadOnlyDictionary<IJ1587Node, IActorRef> nodeActors, CancellationToken cancellationToken)
    {
        return new BusMonitorParametersMessage<IJ1587Node>(replyTo, connection, partnerId, connectionInformation, productInformation,
            cancellationToken, monitoringInterval, monitorParameterInputs, nodeActors);
    }
    protected override NodeCacheRepository<IMid, IJ1587Node, IJ1587ConnectionInformation> CreateNodeCacheRepository()
    {
        return new NodeCacheRepository<IMid, IJ1587Node, IJ1587ConnectionInformation>();
    }

    /// <summary>
    /// Sends a broadcast enable or disable to a new broadcast-setter child for the chosen nodes,
    /// then waits in Busy.
    /// </summary>
    private void OnSetBroadcast(BusSetBroadcastMessage message)
    {
        try
        {
            var actor = Context.CreateActor<J1587BusBroadcastSetterActor>();
            // OfType keeps only MID ids. A null NodeIds yields null, and ids of other kinds yield
            // an empty list, so both fall back to all cached nodes.
            var nodeIds = message.NodeIds?.OfType<IMid>().ToList();
            var allNodes = nodeIds.IsNullOrEmpty() ? NodeRepository.GetAllNodes() : NodeRepository.GetByIds(nodeIds!).Select(nc => nc.Node!).ToList();
            // The child gets this bus's Connection and an immutable snapshot of the node list, not
            // the caller's connection.
            actor.Tell(new BusSetBroadcastMessage(message.ReplyTo, Connection, message.EnableBroadcast, allNodes.ToImmutableList()));
            // Busy is given both the child and the original message, which still holds the
            // requester's reply target.
            Become(() => Busy(actor, message));
        }
        catch (Exception ex)
        {
            // Idle is restored before the error is reported, so the actor keeps taking requests
            // after a failed setup.
            Become(Idle);
            HandleError(ex, MapperService, message.ReplyTo, Self, Context.Parent);
        }
    }
    /// <summary>
    /// Starts a child that sets one node back to normal mode, looked up by its MID.
    /// </summary>
    private void OnSetNodeNormalMode(J1587BusSetNodeNormalModeMessage message)
    {
        try
        {
            var actor = Context.CreateActor<J1587BusSetNodeNormalModeSetterActor>();
            // A MID with no cache entry makes this dereference throw. The catch below then returns
            // the actor to Idle and reports the error.
            var node = NodeRepository.GetById(message.NodeId)!.Node;
            actor.Tell(new J1587BusSetNodeNormalModeMessage(message.ReplyTo, Connection, message.NodeId, node!, null));
            Become(() => Busy(actor, message));
        }
        catch (Exception ex)
        {
            Become(Idle);
            HandleError(ex, MapperService, message.ReplyTo, Self, Context.Parent);
        }
    }
    /// <summary>
    /// Starts a lamp-lister child for the product given in the request, using this bus's connection
    /// and connection information.
    /// </summary>
    private void OnListLamps(BusListLampsMessage message)
    {
        try
        {
            var actor = Context.CreateActor<J1587BusLampsListerActor>();
            // The sender is set to this bus actor, so the child's replies come back here rather
            // than to the requester.
            actor.Tell(new BusListLampsMessage(message.ReplyTo, Connection, ConnectionInformation, message.ProductInformation), Self);
            Become(() => Busy(actor, message));
        }
        catch (Exception ex)
        {
            Become(Idle);
            HandleError(ex, MapperService, message.ReplyTo, Self, Context.Parent);
        }
    }
}
