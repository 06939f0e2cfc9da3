/*
 * Request to run a routine on one node of a product for a partner, carrying the routine code, the
 * PcmdType, an input value, a manual-stop flag, a cancellation token, optional bus actors and the
 * reply target.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;

internal class AdapterExecuteRoutineMessage : MessageBase
{
    public AdapterExecuteRoutineMessage(IActorRef replyTo, IProductInformation productInformation, string partnerId, string routineCode, PcmdType pcmd, INodeId nodeId, IValue value, bool requiresManualStop, CancellationToken cancellationToken, IReadOnlyDictionary<IConnectionInformation, IActorRef> busActors = null)
    {
        // Reply target, product information, partner id and node id throw ArgumentNullException
        // when null; routine code, value and bus actors are stored unchecked and may be null.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(productInformation);
        ArgumentNullException.ThrowIfNull(partnerId);
        ArgumentNullException.ThrowIfNull(nodeId);
        ReplyTo = replyTo;
        ProductInformation = productInformation;
        PartnerId = partnerId;
        RoutineCode = routineCode;
        Pcmd = pcmd;
        NodeId = nodeId;
        Value = value;
        BusActors = busActors;
        // CancellationToken is a struct, so a default token equals CancellationToken.None and
        // never signals cancellation.
        CancellationToken = cancellationToken;
        RequiresManualStop = requiresManualStop;
    }

    public IActorRef ReplyTo { get; }
    public IProductInformation ProductInformation { get; }
    public string PartnerId { get; }
    /// <summary>
    /// Declared nullable although the constructor parameter is not, which matches that the
    /// constructor accepts a null routine code.
    /// </summary>
    public string? RoutineCode { get; }
    public PcmdType Pcmd { get; }
    public INodeId NodeId { get; }
    public IValue Value { get; }
    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusActors { get; }
    public CancellationToken CancellationToken { get; }
    public bool RequiresManualStop { get; }
}
