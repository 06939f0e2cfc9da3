/*
 * Completion message carrying bus connection actors keyed by connection information and the
 * HasDoipCapability flag; both have the same types as the dictionary and flag that
 * CreateConnectionsMessage takes.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class CreateBusConnectionActorsCompletedMessage : CompletedMessage
{
    public CreateBusConnectionActorsCompletedMessage(IProgress progress, IReadOnlyDictionary<IConnectionInformation, IActorRef> busConnectionActors, bool hasDoipCapability) : base(progress)
    {
        BusConnectionActors = busConnectionActors;
        HasDoipCapability = hasDoipCapability;
    }

    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusConnectionActors { get; }
    public bool HasDoipCapability { get; }
}
