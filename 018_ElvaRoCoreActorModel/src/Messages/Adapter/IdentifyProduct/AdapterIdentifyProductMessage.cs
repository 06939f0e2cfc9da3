/*
 * Request to identify the product, with the actor that receives the reply and an optional
 * read-only dictionary of bus connections keyed by connection information that defaults to null.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;

internal class AdapterIdentifyProductMessage : MessageBase
{
    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusConnections { get; }
    public IActorRef ReplyTo { get; }

    public AdapterIdentifyProductMessage(IActorRef replyTo, IReadOnlyDictionary<IConnectionInformation, IActorRef> busConnections = null)
    {
        ReplyTo = replyTo;
        BusConnections = busConnections;
    }
}
