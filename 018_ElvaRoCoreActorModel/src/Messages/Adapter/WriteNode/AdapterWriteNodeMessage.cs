/*
 * Request message asking an adapter to write a node. It carries the reply target, a partner id,
 * the write input, product information and optional bus connection actors keyed by connection
 * information. The values are set once and exposed read-only.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.WriteNode
{
        internal class AdapterWriteNodeMessage : MessageBase
    {
        public AdapterWriteNodeMessage(
            Akka.Actor.IActorRef replyTo,
            string partnerId,
            IWriteNodeInput writeNodeInput,
            IProductInformation productInformation,
            IReadOnlyDictionary<IConnectionInformation, IActorRef>? busConnections = null)
        {
            // No argument is checked, so every value, including replyTo, is stored exactly as
            // passed. busConnections defaults to null when omitted.
            ReplyTo = replyTo;
            WriteNodeInput = writeNodeInput;
            ProductInformation = productInformation;
            PartnerId = partnerId;
            BusConnections = busConnections;
        }

        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusConnections { get; }

        public Akka.Actor.IActorRef ReplyTo { get; }

        public IWriteNodeInput WriteNodeInput { get; }

        public IProductInformation ProductInformation { get; }

        public string PartnerId { get; }
    }
}
