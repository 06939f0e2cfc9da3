/*
 * Completion message carrying bus actors as an ordered list of connection-information and actor
 * pairs; unlike a dictionary, such a list keeps its order and does not reject repeated keys.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class CreateConnectionsCompletedMessage : CompletedMessage
{
    public CreateConnectionsCompletedMessage(IProgress progress, IReadOnlyList<KeyValuePair<IConnectionInformation, IActorRef>> busActors) : base(progress)
    {
        BusActors = busActors;
    }

    public IReadOnlyList<KeyValuePair<IConnectionInformation, IActorRef>> BusActors { get; }
}
