/*
 * Request to list faults for a product on the given nodes, filtered by a FaultStatusFilter and
 * optional fault identifiers, with flags for reading extended data and snapshots, optional bus
 * connections and the reply target.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListFaults;

internal class AdapterListFaultsMessage : MessageBase
{
    public AdapterListFaultsMessage(IActorRef replyTo, IProductInformation productInformation, IReadOnlyList<INodeId> nodes, FaultStatusFilter faultsFilter, bool shouldReadExtendedData, IReadOnlyList<IFaultIdentifier> faultIdentifiers, bool shouldReadSnapshot, IReadOnlyDictionary<IConnectionInformation, IActorRef> busConnections = null)
    {
        ProductInformation = productInformation;
        ReplyTo = replyTo;
        // A null node list becomes an empty list, so NodeIds is never null even though the
        // parameter is named nodes; every other argument, including a null fault identifier list,
        // is stored unchecked.
        NodeIds = nodes ?? new List<INodeId>();
        BusConnections = busConnections;
        FaultsFilter = faultsFilter;
        ShouldReadExtendedData = shouldReadExtendedData;
        FaultIdentifiers = faultIdentifiers;
        ShouldReadSnapshot = shouldReadSnapshot;
    }

    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusConnections { get; }
    public IActorRef ReplyTo { get; }
    public IReadOnlyList<INodeId> NodeIds { get; }
    public FaultStatusFilter FaultsFilter { get; }
    public bool ShouldReadExtendedData { get; }
    public IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }
    public bool ShouldReadSnapshot { get; }
    public IProductInformation ProductInformation { get; }
}
