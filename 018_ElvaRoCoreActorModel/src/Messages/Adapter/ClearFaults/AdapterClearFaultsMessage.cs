/*
 * Request to clear the listed fault identifiers on the given nodes of a product, carrying optional
 * bus connection actors keyed by connection information and the actor that receives the reply.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ClearFaults;

internal class AdapterClearFaultsMessage : MessageBase
{
    public IDictionary<IConnectionInformation, IActorRef> BusConnections { get; }
    public IActorRef ReplyTo { get; }
    public IReadOnlyList<INodeId> Nodes { get; }
    public IProductInformation ProductInformation { get; }
    public IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }

    public AdapterClearFaultsMessage(IActorRef replyTo, IReadOnlyList<IFaultIdentifier> faultIdentifiers, IReadOnlyList<INodeId> nodes, IProductInformation productInformation, IDictionary<IConnectionInformation, IActorRef> busConnections = null)
    {
        ReplyTo = replyTo;
        // A null node list becomes an empty list, so readers of Nodes never get null; every other
        // argument, including a null fault identifier list, is stored as passed.
        Nodes = nodes ?? new List<INodeId>();
        ProductInformation = productInformation;
        BusConnections = busConnections;
        FaultIdentifiers = faultIdentifiers;
    }
}
