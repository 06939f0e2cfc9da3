/*
 * Concrete bus product identification request; it adds nothing to its base and forwards the reply
 * target and the optional connection details unchanged.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;


namespace ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct
{
    internal class BusIdentifyProductMessage : BusIdentifyProductMessageBase
    {
        public BusIdentifyProductMessage(IActorRef replyTo, IConnection? connection = null, IConnectionInformation? connectionInformation = null)
        : base(replyTo, connection, connectionInformation)
        {
        }
    }
}
