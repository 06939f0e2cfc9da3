/*
 * Clear-faults request for J1587 nodes, binding the generic bus clear-faults base to J1587 node,
 * IMid, connection information and connection types. Callers pass either target ids or resolved
 * nodes with their connection, and all state is held by the base.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal class J1587BusClearFaultsMessage : BusClearFaultsMessageBase<IJ1587Node, IMid, IJ1587ConnectionInformation, IConnection>
    {
        /// <summary>
        /// One IMid is wrapped into a one-element list and handed to the same base constructor as
        /// the list overload.
        /// </summary>
        public J1587BusClearFaultsMessage(Akka.Actor.IActorRef replyTo, IReadOnlyList<IJ1587FaultIdentifier> faultIdentifiers, IProductInformation productInformation, IMid nodeId)
            : base(replyTo, faultIdentifiers, productInformation, new List<IMid> { nodeId })
        { }

        /// <summary>
        /// nodeIds may be omitted and then reaches the base as null.
        /// </summary>
        public J1587BusClearFaultsMessage(Akka.Actor.IActorRef replyTo, IReadOnlyList<IJ1587FaultIdentifier> faultIdentifiers, IProductInformation productInformation, IReadOnlyList<IMid>? nodeIds = null)
            : base(replyTo, faultIdentifiers, productInformation, nodeIds)
        { }

        /// <summary>
        /// This form carries resolved nodes together with the connection and connection information
        /// to use for them.
        /// </summary>
        public J1587BusClearFaultsMessage(
            Akka.Actor.IActorRef replyTo,
            IReadOnlyList<IJ1587FaultIdentifier> faultIdentifiers,
            IReadOnlyList<IJ1587Node> nodes,
            IConnection connection,
            IJ1587ConnectionInformation connectionInformation,
            IProductInformation productInformation)
            : base(replyTo, faultIdentifiers, nodes, connection, connectionInformation, productInformation)
        {
        }
    }
}
