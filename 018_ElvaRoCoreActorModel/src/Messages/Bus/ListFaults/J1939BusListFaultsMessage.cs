/*
 * Request to list faults on a J1939 bus, built on the shared list-faults base with J1939 node and
 * node-id types. The four constructors fill different subsets of the base: a bare form with a
 * reply target and optional node ids and fault identifiers, one with node actors and a connection,
 * one with product information, filter and read options, and a full one. Only the second and
 * fourth set the messenger coordinator actor and acknowledgement cache; the others leave both
 * null.
 */
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

internal class J1939BusListFaultsMessage : BusListFaultsMessageBase<IJ1939Node, IJ1939NodeId>
{
    #region Constructors

    /// <summary>
    /// Narrowest form: nodeIds and faultIdentifiers default to null and are forwarded to the base
    /// unchanged.
    /// </summary>
    public J1939BusListFaultsMessage(IActorRef replyTo
        , IReadOnlyList<IJ1939NodeId>? nodeIds = null
        , IReadOnlyList<IJ1939FaultIdentifier>? faultIdentifiers = null) : base(replyTo, nodeIds, faultIdentifiers)
    {
    }

    public J1939BusListFaultsMessage(IActorRef replyTo,
        IActorRef messengerCoordinatorActor,
        IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache,
        IReadOnlyDictionary<IJ1939Node, IActorRef> nodes,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        IConnection connection) 
        : base(replyTo, nodes, connection, faultIdentifiers)
    {
        MessengerCoordinatorActor = messengerCoordinatorActor;
        AcknowledgeCache = acknowledgeCache;
    }

    /// <summary>
    /// Passes null in the last base position, where the full constructor passes its connection, so
    /// this form carries no connection.
    /// </summary>
    public J1939BusListFaultsMessage(IActorRef replyTo,
        IProductInformation productInformation,
        FaultStatusFilter faultsFilter,
        bool shouldReadExtendedData,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        bool shouldReadSnapshot,
        IReadOnlyDictionary<IJ1939Node, IActorRef> nodes,
        IReadOnlyList<IJ1939NodeId>? nodeIds = null) :
        base(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers, shouldReadSnapshot, nodes, nodeIds, null)
    {
    }

    /// <summary>
    /// Full form: the base gets everything except the coordinator actor and cache, which are set
    /// here just as in the second constructor.
    /// </summary>
    public J1939BusListFaultsMessage(IActorRef replyTo,
        IProductInformation productInformation,
        IActorRef messengerCoordinatorActor,
        IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache,
        FaultStatusFilter faultsFilter,
        bool shouldReadExtendedData,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        bool shouldReadSnapshot,
        IReadOnlyDictionary<IJ1939Node, IActorRef> nodes,
        IReadOnlyList<IJ1939NodeId> nodeIds,
        IConnection connection) :
        base(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers, shouldReadSnapshot, nodes, nodeIds, connection)
    {
        MessengerCoordinatorActor = messengerCoordinatorActor;
        AcknowledgeCache = acknowledgeCache;
    }
    

    #endregion

    #region Properties

    public IActorRef MessengerCoordinatorActor { get; }
    public IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> AcknowledgeCache { get; }

    #endregion
}
