/*
 * Common base for bus-connect requests, holding the connection information and the actor to
 * answer. Both are required: the constructor throws ArgumentNullException if either is null, so
 * every subclass built on it carries both values.
 */
using System;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal abstract class BusConnectMessageBase<TConnectionInformation> : MessageBase where TConnectionInformation : IConnectionInformation
    {
        protected BusConnectMessageBase(
            TConnectionInformation connectionInformation,
            IActorRef replyTo
            ) 
        {
            ArgumentNullException.ThrowIfNull(connectionInformation, nameof(connectionInformation));
            ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));

            ConnectionInformation = connectionInformation;
            ReplyTo = replyTo;
        }

        public TConnectionInformation ConnectionInformation { get; }
        public IActorRef ReplyTo { get; }
    }
}
