/*
 * Request message asking an adapter to push a list of update files to a vehicle. It holds the
 * reply target, optional bus actors keyed by connection information, the files and product
 * information, all fixed at construction.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdatePushFiles
{
    internal class AdapterSovdVehicleUpdatePushFilesMessage : MessageBase
    {
        public AdapterSovdVehicleUpdatePushFilesMessage(Akka.Actor.IActorRef replyTo, IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors, IReadOnlyList<ISovdVehicleUpdatePushFile> files, IProductInformation productInformation)
        {
            ArgumentNullException.ThrowIfNull(replyTo);
            // The files list must be non-null but may be empty. The reference passed in is stored
            // directly, so the caller's list is the one exposed by Files.
            ArgumentNullException.ThrowIfNull(files);
            ReplyTo = replyTo;
            BusActors = busActors;
            Files = files;
            ProductInformation = productInformation;
        }

        public Akka.Actor.IActorRef ReplyTo { get; }
        public IReadOnlyDictionary<IConnectionInformation, Akka.Actor.IActorRef>? BusActors { get; }
        public IReadOnlyList<ISovdVehicleUpdatePushFile> Files { get; }
        public IProductInformation ProductInformation { get; }
    }
}
