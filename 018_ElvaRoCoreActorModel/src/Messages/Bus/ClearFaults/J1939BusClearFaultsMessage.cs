/*
 * Clear-faults request for J1939 nodes, binding the generic bus clear-faults base to J1939 node,
 * node id, connection information and connection types. Unlike the other bus variants shown, it
 * has no single-id constructor. Its resolved-node form also carries a messenger coordinator actor.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal class J1939BusClearFaultsMessage : BusClearFaultsMessageBase<IJ1939Node, IJ1939NodeId, IJ1939ConnectionInformation, IConnection>
    {
        /// <summary>
        /// Targets nodes by id; nodeIds defaults to null and MessengerCoordinatorActor is not set
        /// by this constructor.
        /// </summary>
        public J1939BusClearFaultsMessage(Akka.Actor.IActorRef replyTo, IReadOnlyList<IJ1939FaultIdentifier> faultIdentifiers, IProductInformation productInformation, IReadOnlyList<IJ1939NodeId>? nodeIds = null)
            : base(replyTo, faultIdentifiers, productInformation, nodeIds)
        { }

        /// <summary>
        /// The messenger coordinator actor is taken in addition to the arguments passed to the base
        /// and is not forwarded there.
        /// </summary>
        public J1939BusClearFaultsMessage(
            Akka.Actor.IActorRef replyTo,
            IActorRef messengerCoordinatorActor,
            IReadOnlyList<IJ1939FaultIdentifier> faultIdentifiers,
            IReadOnlyList<IJ1939Node> nodes,
            IConnection connection,
            IJ1939ConnectionInformation connectionInformation,
            IProductInformation productInformation)
            : base(replyTo, faultIdentifiers, nodes, connection, connectionInformation, productInformation)
        {
            // Only this constructor assigns the coordinator, and it does so without a null check.
            MessengerCoordinatorActor = messengerCoordinatorActor;
        }

        public IActorRef MessengerCoordinatorActor { get; }
    }
}
