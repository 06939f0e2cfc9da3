/*
 * Request message asking an adapter to execute a vehicle update package. It carries the reply
 * target, optional bus actors keyed by connection information, the package identifier and product
 * information, all stored once and exposed read-only.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateExecute
{
    internal class AdapterSovdVehicleUpdateExecuteMessage : MessageBase
    {
        public AdapterSovdVehicleUpdateExecuteMessage(
            Akka.Actor.IActorRef replyTo,
            IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? busActors,
            string updatePackageId,
            IProductInformation productInformation)
        {
            ArgumentNullException.ThrowIfNull(replyTo);
            // The package id is null-checked but its content is not. Because it is checked after
            // replyTo, a call with both arguments null throws for replyTo.
            ArgumentNullException.ThrowIfNull(updatePackageId);
            ReplyTo = replyTo;
            BusActors = busActors;
            UpdatePackageId = updatePackageId;
            ProductInformation = productInformation;
        }

        public Akka.Actor.IActorRef ReplyTo { get; }
        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusActors { get; }
        public string UpdatePackageId { get; }
        public IProductInformation ProductInformation { get; }
    }
}
