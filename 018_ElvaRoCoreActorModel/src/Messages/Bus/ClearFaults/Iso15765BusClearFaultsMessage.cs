/*
 * Clear-faults request for ISO 15765 CAN nodes, binding the generic bus clear-faults base to CAN
 * node, node id, connection information and connection types. It can be built in two ways: by
 * target node ids for an actor that still has to resolve nodes, or by resolved nodes together with
 * their connection and connection information. All state lives in the base.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal class Iso15765BusClearFaultsMessage : BusClearFaultsMessageBase<IIso15765CanNode, IIso15765NodeId, IIso15765CanConnectionInformation, IConnection>
    {
        /// <summary>
        /// A single node id is wrapped in a one-element list, so it follows the same base path as
        /// the list constructor. For example, passing one id gives NodeIds with count 1.
        /// </summary>
        public Iso15765BusClearFaultsMessage(Akka.Actor.IActorRef replyTo, IReadOnlyList<IIso15765FaultIdentifier> faultIdentifiers, IProductInformation productInformation,
            IIso15765NodeId nodeId)
            : base(replyTo, faultIdentifiers, productInformation, new List<IIso15765NodeId> { nodeId })
        { }

        /// <summary>
        /// nodeIds defaults to null when omitted; the base decides what a null list means.
        /// </summary>
        public Iso15765BusClearFaultsMessage(Akka.Actor.IActorRef replyTo, IReadOnlyList<IIso15765FaultIdentifier> faultIdentifiers, IProductInformation productInformation, IReadOnlyList<IIso15765NodeId>? nodeIds = null)
            : base(replyTo, faultIdentifiers, productInformation, nodeIds)
        { }

        /// <summary>
        /// This form carries resolved nodes plus the live connection and its connection information
        /// instead of node ids.
        /// </summary>
        public Iso15765BusClearFaultsMessage(
            Akka.Actor.IActorRef replyTo,
            IReadOnlyList<IIso15765FaultIdentifier> faultIdentifiers,
            IReadOnlyList<IIso15765CanNode> nodes,
            IConnection connection,
            IIso15765CanConnectionInformation connectionInformation,
            IProductInformation productInformation)
            : base(replyTo, faultIdentifiers, nodes, connection, connectionInformation, productInformation)
        {
        }
    }
}
