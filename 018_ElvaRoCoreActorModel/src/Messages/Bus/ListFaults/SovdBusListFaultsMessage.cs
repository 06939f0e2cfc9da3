/*
 * Request to list faults through a SOVD connection, built on the shared list-faults base with ISO
 * 15765 SOVD node and node-id types. The first constructor fills the base with product
 * information, filter, read options and optional node ids and node actors, passing null in its
 * last position. The second also takes a SOVD connection and its information, calls a different
 * base overload and keeps the connection in SovdConnection.
 */
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

internal class SovdBusListFaultsMessage : BusListFaultsMessageBase<IIso15765SovdNode, IIso15765NodeId>
{
    #region Constructors

    public SovdBusListFaultsMessage
    (
        IActorRef replyTo
        , IProductInformation productInformation
        , FaultStatusFilter faultsFilter
        , bool shouldReadExtendedData
        , IReadOnlyList<IFaultIdentifier> faultIdentifiers
        , bool shouldReadSnapshot
        , IReadOnlyList<IIso15765NodeId>? nodeIds = null
        , IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? nodeActors = null
    )
        : base(
            replyTo
            , productInformation
            , faultsFilter
            , shouldReadExtendedData
            , faultIdentifiers
            , shouldReadSnapshot
            , nodeActors
            , nodeIds
            , null
        )
    {
    }


    /// <summary>
    /// Both node arguments default to null; here nodeIds precede nodeActors in the base call, the
    /// reverse of the first constructor.
    /// </summary>
    public SovdBusListFaultsMessage
    (
        IActorRef replyTo
        , ISovdConnection connection
        , ISovdConnectionInformation connectionInformation
        , IProductInformation productInformation
        , FaultStatusFilter faultsFilter
        , bool shouldReadExtendedData
        , IReadOnlyList<IFaultIdentifier> faultIdentifiers
        , bool shouldReadSnapshot
        , IReadOnlyList<IIso15765NodeId>? nodeIds = null
        , IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? nodeActors = null
    )
        : base(
            replyTo
            , null
            , connectionInformation
            , productInformation
            , faultsFilter
            , shouldReadExtendedData
            , faultIdentifiers
            , shouldReadSnapshot
            , nodeIds
            , nodeActors
        )
    {
        // The SOVD connection is kept here rather than in the base, whose connection argument this
        // constructor passes as null.
        SovdConnection = connection;
    }

    #endregion

    #region Properties

    public ISovdConnection SovdConnection { get; }

    #endregion
}
