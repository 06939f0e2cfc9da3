/*
 * Request to create connections for an adapter from bus connection actors keyed by connection
 * information, with the reply target and the HasDoipCapability flag; the dictionary and flag match
 * the types in CreateBusConnectionActorsCompletedMessage, so those values can be passed straight
 * in.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class CreateConnectionsMessage : MessageBase
{
    public CreateConnectionsMessage(IAdapter adapter, IReadOnlyDictionary<IConnectionInformation, IActorRef> busConnectionActors, IActorRef replyTo, bool hasDoipCapability)
    {
        Adapter = adapter;
        BusConnectionActors = busConnectionActors;
        ReplyTo = replyTo;
        HasDoipCapability = hasDoipCapability;
    }

    public IAdapter Adapter { get; }
    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusConnectionActors { get; }
    public IActorRef ReplyTo { get; }
    public bool HasDoipCapability { get; }
}
