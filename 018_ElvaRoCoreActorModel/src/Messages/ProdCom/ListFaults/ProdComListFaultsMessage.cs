using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListFaults;

/// <summary>
///     Represents the actor model message that initiates listing faults of a physical vehicle product or its sub-nodes.
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
internal class ProdComListFaultsMessage(
    IObserver<IFaultResult> observer,
    IProductInformation productInformation,
    IReadOnlyList<INodeId> nodeIds,
    FaultStatusFilter faultFilter,
    bool shouldReadExtendedData,
    List<IActorRef> adapterActors,
    IReadOnlyList<IFaultIdentifier> faultIdentifiers,
    bool shouldReadSnapshot) : ExecutorMessageBase<IFaultResult>(observer)
{
    /// <summary>
    ///     Gets the adapter actor references that should receive the forwarded result.
    /// </summary>
    public IList<IActorRef> AdapterActors { get; } = adapterActors;

    /// <summary>
    ///     The list of node IDs for which the faults shall be listed and read.
    /// </summary>
    public IReadOnlyList<INodeId> NodeIds { get; } = nodeIds;

    /// <summary>
    ///     The fault filter to be used for listing the faults.
    /// </summary>
    public FaultStatusFilter FaultsFilter { get; } = faultFilter;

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

    /// <summary>
    ///     Product information for resolving product-specific fault mappings.
    /// </summary>
    public IProductInformation ProductInformation { get; } = productInformation;
}
