using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListFaults;

/// <summary>
///     Represents the actor model message that initiates listing faults of a physical vehicle product or its sub-nodes.
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
internal class ListFaultsMessage(
    IObserver<IFaultResult> observer,
    IReadOnlyList<INodeId> nodes,
    FaultStatusFilter faultFilter,
    bool shouldReadExtendedData,
    IReadOnlyList<IFaultIdentifier> faultIdentifiers,
    bool shouldReadSnapshot) : RequestMessageBase<IFaultResult>(observer)
{
    /// <summary>
    ///     The list of node IDs for which the faults shall be listed and read.
    /// </summary>
    public IReadOnlyList<INodeId> NodeIds { get; } = nodes ?? new List<INodeId>();

    /// <summary>
    ///     The fault filter to be used for the operation.
    /// </summary>
    public FaultStatusFilter FaultFilter { get; } = faultFilter;

    /// <summary>
    ///     Flag for whether to load the extended data records for the list faults operation.
    /// </summary>
    public bool ShouldReadExtendedData { get; } = shouldReadExtendedData;

    /// <summary>
    ///     Gets the fault identifiers to be filtered for.
    /// </summary>
    public IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; } = faultIdentifiers;

    /// <summary>
    ///     States whether the snapshot data records should be read as well.
    /// </summary>
    public bool ShouldReadSnapshot { get; } = shouldReadSnapshot;
}
