/*
 * Request naming the adapter and the actor that receives the reply; both are stored without a null
 * check.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.AdapterAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class DetectArchitectureMessage : MessageBase
{
    public DetectArchitectureMessage(IAdapter adapter, IActorRef replyTo)
    {
        Adapter = adapter;
        ReplyTo = replyTo;
    }

    public IAdapter Adapter { get; }
    public IActorRef ReplyTo { get; }
}
