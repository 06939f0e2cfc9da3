/*
 * Request to read the product power state, with the answer sent to ReplyTo. replyTo must not be
 * null. connection is optional and stays null when omitted.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState
{
    internal class BusReadProductPowerStateMessage : MessageBase
    {
        public BusReadProductPowerStateMessage(
            IActorRef replyTo,
            IConnection connection = null)
        {
            ArgumentNullException.ThrowIfNull(replyTo);

            ReplyTo = replyTo;
            Connection = connection;
        }

        public IActorRef ReplyTo { get; }

        public IConnection Connection { get; }
    }
}
