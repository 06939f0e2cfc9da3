/*
 * Request message asking an adapter for a vehicle report. It carries the reply target, optional
 * bus actors keyed by connection information, and product information, all set once and read-only.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleReport
{
    internal class AdapterSovdVehicleReportMessage : MessageBase
    {
        public AdapterSovdVehicleReportMessage(
            Akka.Actor.IActorRef replyTo,
            IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors,
            IProductInformation productInformation)
        {
            // Only replyTo is null-checked; busActors may be null and productInformation is stored
            // without any check.
            ArgumentNullException.ThrowIfNull(replyTo);
            ReplyTo = replyTo;
            BusActors = busActors;
            ProductInformation = productInformation;
        }

        public Akka.Actor.IActorRef ReplyTo { get; }
        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusActors { get; }
        public IProductInformation ProductInformation { get; }
    }
}
