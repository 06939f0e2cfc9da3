/*
 * Request to identify the product on a J1939 bus: it carries the connection, the messenger
 * coordinator actor and the actor to reply to, all stored as given without null checks.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.IdentifyProduct
{
    internal class J1939IdentifyProductMessage : MessageBase
    {
        #region Constructors

        public J1939IdentifyProductMessage(IConnection connection,
            IActorRef messengerCoordinatorActor,
            IActorRef replyTo)
        {
            Connection = connection;
            MessengerCoordinatorActor = messengerCoordinatorActor;
            ReplyTo = replyTo;
        }

        #endregion

        #region Properties

        public IConnection Connection { get; }

        
        public IActorRef MessengerCoordinatorActor { get; }
        public IActorRef ReplyTo { get; }

        #endregion
    }
}
