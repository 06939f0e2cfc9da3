/*
 * Connect request for a Sovd bus that takes no adapter. The base rejects null connection
 * information or a null reply target.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class SovdBusConnectMessage : BusConnectMessageBase<ISovdConnectionInformation>
    {
        //Composition
        public SovdBusConnectMessage(
            ISovdConnectionInformation connectionInformation,
            IActorRef replyTo
            ) : base(connectionInformation, replyTo)
        {
        }
    }
}
