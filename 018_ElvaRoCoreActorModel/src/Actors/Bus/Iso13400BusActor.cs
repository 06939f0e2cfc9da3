/*
 * Fills in the ISO 15765 CAN variant of the bus actor base, supplying node, node-id and
 * connection-information types plus a node cache repository keyed by those types. Every message
 * factory and setup hook the base declares here is overridden only to throw NotSupportedException,
 * so any path that reaches one of these hooks stops with that exception. The alias pins INode to
 * the NodeAggregate interface used by the list-parameters factory's node-actor dictionary.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Repositories;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus;

/// <summary>
/// Bus actor for ISO 13400 CAN transport.
/// All operations throw NotSupportedException.
/// </summary>
internal class Iso13400BusActor(IMapperService mapperService, ILogService logService)
    : BusCanActorBase<
        IIso15765CanNode, IIso15765NodeId, IIso15765CanConnectionInformation,
        NodeCacheRepository<IIso15765NodeId, IIso15765CanNode, IIso15765CanConnectionInformation>>
        (mapperService, logService)
{
    /// <summary>
    /// Unlike the other fault hooks, this one receives plain node ids, not node actors; the
    /// selected fault identifiers are discarded with everything else.
    /// </summary>
    protected override BusClearFaultsMessageBase<IIso15765CanNode, IIso15765NodeId, IIso15765CanConnectionInformation, IConnection>
        CreateBusClearFaultsMessage(IActorRef replyTo, IConnection connection,
            IIso15765CanConnectionInformation connectionInformation, IProductInformation productInformation,
            IReadOnlyList<IFaultIdentifier> faultIdentifiers, IReadOnlyList<IIso15765NodeId> nodes)
        => throw new NotSupportedException();

    /// <summary>
    /// Takes the general IConnectionInformation rather than the CAN-specific type, and receives the
    /// incoming routine message itself; neither is read before the throw.
    /// </summary>
    protected override BusExecuteRoutineMessage<IIso15765NodeId>
        CreateBusExecuteRoutineMessage(IActorRef nodeActor, IConnection connection,
            IConnectionInformation connectionInformation, IProductInformation productInformation,
            BusExecuteRoutineMessage<IIso15765NodeId> message)
        => throw new NotSupportedException();

    /// <summary>
    /// The read-extended-data and read-snapshot flags and the fault status filter are accepted only
    /// to satisfy the signature.
    /// </summary>
    protected override BusListFaultsMessageBase<IIso15765CanNode, IIso15765NodeId>
        CreateBusListFaultsMessage(IActorRef replyTo, IIso15765CanConnectionInformation connectionInformation,
            IProductInformation productInformation, IConnection connection, FaultStatusFilter faultsFilter,
            bool shouldReadExtendedData, IReadOnlyList<IFaultIdentifier> faultIdentifiers,
            bool shouldReadSnapshot, IReadOnlyDictionary<IIso15765CanNode, IActorRef> nodeActors,
            IReadOnlyList<IIso15765NodeId> nodeIds)
        => throw new NotSupportedException();

    /// <summary>
    /// In C# the default values on an override apply only when the call is made through this
    /// derived type; a call through a base reference uses the base declaration's defaults. Either
    /// way the body throws before mode, nodeIds or allCachedNodes matter.
    /// </summary>
    protected override BusListNodesMessageBase<IIso15765NodeId, IIso15765CanConnectionInformation, IConnection>
        CreateBusListNodesMessage(IActorRef replyTo, IConnection connection,
            IIso15765CanConnectionInformation connectionInformation,
            Domain.ListNodesMode mode = Domain.ListNodesMode.Resolve,
            IReadOnlyList<IIso15765NodeId>? nodeIds = null,
            System.Collections.Immutable.IImmutableList<IIso15765CanNode>? allCachedNodes = null)
        => throw new NotSupportedException();

    /// <summary>
    /// The disableDtcControl and ignoreMswPresence defaults follow the same override-default rule
    /// as the list-nodes factory; the node-actor map here is keyed by the aliased INode, not the
    /// CAN node type.
    /// </summary>
    protected override BusListParametersMessage
        CreateBusListParametersMessage(IActorRef replyTo, IConnection connection,
            IConnectionInformation connectionInformation, IProductInformation productInformation,
            string partnerId, IReadOnlyList<IListParameterInput> listParameterInputs,
            IReadOnlyDictionary<INode, IActorRef> nodeActors, bool disableDtcControl = false, bool ignoreMswPresence = false)
        => throw new NotSupportedException();

    /// <summary>
    /// The cancellation token and monitoring interval are never observed, so cancelling cannot
    /// preempt the exception.
    /// </summary>
    protected override BusMonitorParametersMessage<IIso15765CanNode>
        CreateBusMonitorParametersMessage(IActorRef replyTo, IConnection connection,
            IConnectionInformation connectionInformation, IProductInformation productInformation,
            string partnerId, IReadOnlyList<IMonitorParameterInput> monitorParameterInputs,
            TimeSpan monitoringInterval, IReadOnlyDictionary<IIso15765CanNode, IActorRef> nodeActors,
            CancellationToken cancellationToken)
        => throw new NotSupportedException();

    /// <summary>
    /// The full node list and partner id are received but unused.
    /// </summary>
    protected override BusWriteNodeMessageBase<IIso15765CanNode, IIso15765CanConnectionInformation>
        CreateBusWriteNodeMessage(IActorRef replyTo, IConnection connection,
            IWriteNodeInput writeNodeInput, IProductInformation productInformation,
            IReadOnlyList<IIso15765CanNode> allNodes, string partnerId)
        => throw new NotSupportedException();

    /// <summary>
    /// No node-to-actor pair is ever produced, so no node actor can be created through this hook.
    /// </summary>
    protected override KeyValuePair<IIso15765CanNode, IActorRef>
        CreateKeyValuePairOfNodeAndActor(IIso15765CanNode node)
        => throw new NotSupportedException();

    /// <summary>
    /// A caller expecting a cache repository receives the exception instead, so nothing can be
    /// cached for this bus type through this hook.
    /// </summary>
    protected override NodeCacheRepository<IIso15765NodeId, IIso15765CanNode, IIso15765CanConnectionInformation>
        CreateNodeCacheRepository()
        => throw new NotSupportedException();
}
