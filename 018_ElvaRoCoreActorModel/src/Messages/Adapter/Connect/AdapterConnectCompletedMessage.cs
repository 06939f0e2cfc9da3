/*
 * Final message of an adapter connect, carrying the adapter, the bus actors paired with their
 * connection information, the adapter actor and a reply target that defaults to null.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class AdapterConnectCompletedMessage : CompletedMessage
{
    public AdapterConnectCompletedMessage(IProgress progress, IAdapter adapter, IReadOnlyList<KeyValuePair<IConnectionInformation, IActorRef>> busActors, IActorRef adapterActor, IActorRef replyTo = null) : base(progress)
    {
        Adapter = adapter;
        BusActors = busActors;
        AdapterActor = adapterActor;
        ReplyTo = replyTo;
    }

    public IAdapter Adapter { get; }
    /// <summary>
    /// An ordered list of pairs rather than a dictionary, of the same type
    /// CreateConnectionsCompletedMessage carries, so that list can be passed in unchanged.
    /// </summary>
    public IReadOnlyList<KeyValuePair<IConnectionInformation, IActorRef>> BusActors { get; }
    public IActorRef AdapterActor { get; }
    public IActorRef ReplyTo { get; }
}
