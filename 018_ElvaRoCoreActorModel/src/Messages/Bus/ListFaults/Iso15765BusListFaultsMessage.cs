using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

/// <summary>
///     Message that requests an Iso15765 message to list faults.
/// </summary>
internal class Iso15765BusListFaultsMessage
    : BusListFaultsMessageBase<IIso15765CanNode, IIso15765NodeId>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="Iso15765BusListFaultsMessage" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive response.</param>
    /// <param name="productInformation">
    ///     Product information.
    /// </param>
    /// <param name="faultsFilter">The faults filter.</param>
    /// <param name="shouldReadExtendedData">If true, reads extended data (DTC history).</param>
    /// <param name="faultIdentifiers">Optional list of fault identifiers.</param>
    /// <param name="shouldReadSnapshot">If true, reads snapshot data (freeze frames).</param>
    /// <param name="nodeIds">Optional list of node identifiers.</param>
    /// <param name="nodeActors">Optional dictionary of node actors.</param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public Iso15765BusListFaultsMessage(IActorRef replyTo,
        IProductInformation productInformation,
        FaultStatusFilter faultsFilter, bool shouldReadExtendedData,
        IReadOnlyList<IIso15765FaultIdentifier>? faultIdentifiers, bool shouldReadSnapshot,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        IReadOnlyDictionary<IIso15765CanNode, IActorRef>? nodeActors = null)
        : base(replyTo, productInformation, faultsFilter,
            shouldReadExtendedData,
            faultIdentifiers, shouldReadSnapshot, nodeActors, nodeIds)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="Iso15765BusListFaultsMessage" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive response.</param>
    /// <param name="connectionInformation">Related connection information.</param>
    /// <param name="productInformation">
    ///     Product information.
    /// </param>
    /// <param name="connection">A reference to the connection instance to use.</param>
    /// <param name="faultsFilter">The faults filter.</param>
    /// <param name="shouldReadExtendedData">If true, reads extended data (DTC history).</param>
    /// <param name="faultIdentifiers">Optional list of fault identifiers.</param>
    /// <param name="shouldReadSnapshot">if set to <c>true</c> to read snapshot data (freeze frames).</param>
    /// <param name="nodeIds">Optional list of node identifiers.</param>
    /// <param name="nodeActors">Optional dictionary of node and actors.</param>
    public Iso15765BusListFaultsMessage(IActorRef replyTo, IIso15765CanConnectionInformation connectionInformation,
        IProductInformation productInformation, IConnection connection,
        FaultStatusFilter faultsFilter, bool shouldReadExtendedData,
        IReadOnlyList<IIso15765FaultIdentifier>? faultIdentifiers, bool shouldReadSnapshot,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        IReadOnlyDictionary<IIso15765CanNode, IActorRef>? nodeActors = null)
        : base(replyTo, connection, connectionInformation, productInformation,
            faultsFilter, shouldReadExtendedData, faultIdentifiers, shouldReadSnapshot, nodeIds, nodeActors)
    {
    }
}
