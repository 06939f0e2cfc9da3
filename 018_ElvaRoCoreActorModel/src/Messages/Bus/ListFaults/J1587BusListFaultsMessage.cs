using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

/// <summary>
///     Message that requests an j1587 message to list faults.
/// </summary>
internal class J1587BusListFaultsMessage
    : BusListFaultsMessageBase<IJ1587Node, IMid>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="J1587BusListFaultsMessage" /> class.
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
    /// <param name="nodeActors">Optional dictionary of node and actors.</param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public J1587BusListFaultsMessage(IActorRef replyTo, IProductInformation productInformation,
        FaultStatusFilter faultsFilter, bool shouldReadExtendedData,
        IReadOnlyList<IJ1587FaultIdentifier>? faultIdentifiers, bool shouldReadSnapshot,
        IReadOnlyDictionary<IJ1587Node, IActorRef>? nodeActors = null, IReadOnlyList<IMid>? nodeIds = null)
        : base(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers,
            shouldReadSnapshot, nodeActors, nodeIds)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="J1587BusListFaultsMessage" /> class.
    /// </summary>
    /// <param name="replyTo">A reference to the actor that should receive response.</param>
    /// <param name="connectionInformation">Related connection information.</param>
    /// <param name="productInformation">
    ///     Product information.
    /// </param>
    /// <param name="connection">A reference to the connection instance to use.</param>
    /// <param name="shouldReadExtendedData">If true, reads extended data (DTC history).</param>
    /// <param name="faultsFilter">The faults filter.</param>
    /// <param name="faultIdentifiers">Optional list of fault identifiers.</param>
    /// <param name="shouldReadSnapshot">If true, reads snapshot data (freeze frames).</param>
    /// <param name="nodes">Optional dictionary of node and actors.</param>
    /// <param name="nodeIds">Optional list of node identifiers.</param>
    public J1587BusListFaultsMessage(IActorRef replyTo, IConnectionInformation connectionInformation,
        IProductInformation productInformation, IConnection connection,
        FaultStatusFilter faultsFilter, IReadOnlyList<IJ1587FaultIdentifier>? faultIdentifiers,
        bool shouldReadSnapshot, IReadOnlyDictionary<IJ1587Node, IActorRef>? nodes,
        bool shouldReadExtendedData = false, IReadOnlyList<IMid>? nodeIds = null)
        : base(replyTo, connection, connectionInformation, productInformation, faultsFilter,
            shouldReadExtendedData,
            faultIdentifiers, shouldReadSnapshot, nodeIds, nodes)
    {
    }
}
