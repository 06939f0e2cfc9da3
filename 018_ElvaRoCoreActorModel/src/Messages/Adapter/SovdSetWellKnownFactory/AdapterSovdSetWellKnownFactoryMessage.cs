/*
 * Request message asking an adapter to apply a well-known factory setting. It bundles the actor to
 * reply to, optional bus actors keyed by connection information, a configuration URL and product
 * information. All of these are fixed at construction and exposed as read-only properties.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetWellKnownFactory
{
    internal class AdapterSovdSetWellKnownFactoryMessage : MessageBase
    {
        public AdapterSovdSetWellKnownFactoryMessage(
            Akka.Actor.IActorRef replyTo,
            IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors,
            string wellKnownConfigUrl,
            IProductInformation productInformation)
        {
            // Only replyTo is null-checked. The URL and product information are stored as given,
            // and busActors is nullable by type.
            ArgumentNullException.ThrowIfNull(replyTo);
            ReplyTo = replyTo;
            BusActors = busActors;
            WellKnownConfigUrl = wellKnownConfigUrl;
            ProductInformation = productInformation;
        }

        public Akka.Actor.IActorRef ReplyTo { get; }
        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusActors { get; }
        public string WellKnownConfigUrl { get; }
        public IProductInformation ProductInformation { get; }
    }
}
