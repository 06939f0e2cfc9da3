/*
 * Holds one receiver's message state, the actor to answer, and its header.
 */
using Akka.Actor;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

internal class J1939Receiver
{
    public J1939MessageState State { get; set; }

    public IActorRef ReplyTo { get; set; }

    public IHeader Header { get; set; }
}
