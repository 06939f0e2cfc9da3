/*
 * Binds the clear-faults base to the Iso15765 node and node-id types,
 * IIso13400ConnectionInformation and IConnection. It offers three shapes of request: a single node
 * id, an optional list of node ids, or resolved nodes with a live connection. The Iso15765 fault
 * list reaches the base's IFaultIdentifier list through IReadOnlyList covariance.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal class Iso13400BusClearFaultsMessage : BusClearFaultsMessageBase<IIso15765CanNode, IIso15765NodeId, IIso13400ConnectionInformation, IConnection>
    {
        /// <summary>
        /// Wraps the one id in a new single-element list, so NodeIds holds exactly one entry. A
        /// null nodeId becomes a list that contains null.
        /// </summary>
        public Iso13400BusClearFaultsMessage(
            IActorRef replyTo, 
            IReadOnlyList<IIso15765FaultIdentifier> faultIdentifiers,
            IProductInformation productInformation, 
            IIso15765NodeId nodeId)
            : base(replyTo,
                faultIdentifiers,
                productInformation,
                new List<IIso15765NodeId> { nodeId })
        { }

        /// <summary>
        /// Omitting the list leaves NodeIds null rather than empty.
        /// </summary>
        public Iso13400BusClearFaultsMessage(
            IActorRef replyTo, 
            IReadOnlyList<IIso15765FaultIdentifier> faultIdentifiers,
            IProductInformation productInformation, 
            IReadOnlyList<IIso15765NodeId> nodeIds = null)
            : base(replyTo,
                faultIdentifiers,
                productInformation,
                nodeIds)
        { }

        /// <summary>
        /// The only shape that sets Nodes, Connection and ConnectionInformation; NodeIds stays
        /// null.
        /// </summary>
        public Iso13400BusClearFaultsMessage(
            IActorRef replyTo,
            IReadOnlyList<IIso15765FaultIdentifier> faultIdentifiers,
            IReadOnlyList<IIso15765CanNode> nodes,
            IConnection connection,
            IIso13400ConnectionInformation connectionInformation,
            IProductInformation productInformation)
            : base(replyTo,
                faultIdentifiers,
                nodes,
                connection,
                connectionInformation,
                productInformation)
        { }
    }
}
