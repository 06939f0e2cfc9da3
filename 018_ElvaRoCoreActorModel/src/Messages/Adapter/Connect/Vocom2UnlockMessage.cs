/*
 * Unlock request typed to IVocom2Adapter directly, with the actor that receives the reply; neither
 * value is null-checked.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class Vocom2UnlockMessage : MessageBase
{
    public Vocom2UnlockMessage(IVocom2Adapter adapter, IActorRef replyTo)
    {
        Adapter = adapter;
        ReplyTo = replyTo;
    }

    public IVocom2Adapter Adapter { get; }
    public IActorRef ReplyTo { get; }
}
