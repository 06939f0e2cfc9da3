/*
 * Clear-faults request for SOVD nodes. It is built directly on MessageBase rather than on the
 * generic bus clear-faults base. One constructor targets nodes by id and optional node actors. The
 * other also supplies the SOVD connection and its connection information. In both,
 * FaultIdentifiers is replaced by an empty array when null, while the remaining arguments are
 * stored unchecked.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;

internal class SovdBusClearFaultsMessage : MessageBase
{
    /// <summary>
    /// This id-based form does not assign SovdConnection or ConnectionInformation, so both keep
    /// their default value.
    /// </summary>
    public SovdBusClearFaultsMessage(
        IActorRef replyTo,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        IProductInformation productInformation,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? nodeActors = null)
    {
        ReplyTo = replyTo;
        // A null fault list becomes an empty array, so readers of FaultIdentifiers can enumerate
        // it without a null check and get a count of 0.
        FaultIdentifiers = faultIdentifiers ?? Array.Empty<IFaultIdentifier>();
        ProductInformation = productInformation;
        NodeIds = nodeIds;
        NodeActors = nodeActors;
    }

    /// <summary>
    /// Same as the id-based form, but it also records the SOVD connection and its connection
    /// information for the handler to use.
    /// </summary>
    public SovdBusClearFaultsMessage(
        IActorRef replyTo,
        ISovdConnection connection,
        ISovdConnectionInformation connectionInformation,
        IReadOnlyList<IFaultIdentifier> faultIdentifiers,
        IProductInformation productInformation,
        IReadOnlyList<IIso15765NodeId>? nodeIds = null,
        IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? nodeActors = null)
    {
        ReplyTo = replyTo;
        SovdConnection = connection;
        ConnectionInformation = connectionInformation;
        FaultIdentifiers = faultIdentifiers ?? Array.Empty<IFaultIdentifier>();
        ProductInformation = productInformation;
        NodeIds = nodeIds;
        NodeActors = nodeActors;
    }

    public IActorRef ReplyTo { get; }
    /// <summary>
    /// Assigned only by the connection-taking constructor.
    /// </summary>
    public ISovdConnection SovdConnection { get; }
    public ISovdConnectionInformation ConnectionInformation { get; }
    public IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }
    public IProductInformation ProductInformation { get; }
    public IReadOnlyList<IIso15765NodeId>? NodeIds { get; }
    public IReadOnlyDictionary<IIso15765SovdNode, IActorRef>? NodeActors { get; }
}
