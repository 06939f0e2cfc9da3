/*
 * Request to disconnect in which only the reply target is required; the adapter and the immutable
 * dictionary of bus actors both default to null.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Disconnect;

internal class AdapterDisconnectMessage : MessageBase
{
    public AdapterDisconnectMessage(IActorRef replyTo, IAdapter adapter = null, IImmutableDictionary<IConnectionInformation, IActorRef> busActors = null)
    {
        // A null reply target throws ArgumentNullException before any property is set.
        ArgumentNullException.ThrowIfNull(replyTo);
        ReplyTo = replyTo;
        Adapter = adapter;
        BusActors = busActors;
    }

    public IActorRef ReplyTo { get; }
    public IAdapter Adapter { get; }
    public IImmutableDictionary<IConnectionInformation, IActorRef> BusActors { get; }
}
