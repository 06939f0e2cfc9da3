/*
 * Disconnect request that is generic over the connection type. The reply-only constructor leaves
 * Connection at its default. The other constructor chains to it and rejects a null connection,
 * while replyTo itself is never checked.
 */
using System;
using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Disconnect
{
    internal class BusDisconnectMessage<TConnection> : MessageBase
    {
        //Composition
        public BusDisconnectMessage(
            IActorRef replyTo
            ) 
        {
            ReplyTo = replyTo;
        }

        //Composition
        public BusDisconnectMessage(
            TConnection connection,
            IActorRef replyTo
            ) : this(replyTo)
        {
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            Connection = connection;
        }

        public TConnection Connection { get; }
        public IActorRef ReplyTo { get; }
    }
}
