/*
 * Generic base for clear-faults requests. It holds the reply target, the fault identifiers to
 * clear and the product information, plus either a list of node ids or a resolved set of nodes
 * with their connection. The two protected constructors fill separate sets of properties. The
 * first leaves Nodes, Connection and ConnectionInformation at their defaults, and the second
 * leaves NodeIds null, so a reader must check which set is populated. Neither constructor checks
 * its arguments for null.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal abstract class BusClearFaultsMessageBase<TNode, TNodeId, TConnectionInformation, TConnection> : MessageBase 
        where TNode : INode 
        where TNodeId : INodeId 
        where TConnectionInformation : IConnectionInformation
    {
        public TConnection Connection { get; }
        public IActorRef ReplyTo { get; }
        public IReadOnlyList<TNode> Nodes { get; }
        public IReadOnlyList<TNodeId> NodeIds { get; }
        public TConnectionInformation ConnectionInformation { get; }
        public IProductInformation ProductInformation { get; }
        public IReadOnlyList<IFaultIdentifier> FaultIdentifiers { get; }

        protected BusClearFaultsMessageBase(
            IActorRef replyTo,
            IReadOnlyList<IFaultIdentifier> faultIdentifiers,
            IProductInformation productInformation,
            IReadOnlyList<TNodeId> nodeIds = null)
        {
            ReplyTo = replyTo;
            // A caller that passes no list leaves this null; it is not replaced with an empty
            // list.
            NodeIds = nodeIds;
            ProductInformation = productInformation;
            FaultIdentifiers = faultIdentifiers;
        }

        protected BusClearFaultsMessageBase(
            IActorRef replyTo,
            IReadOnlyList<IFaultIdentifier> faultIdentifiers,
            IReadOnlyList<TNode> nodes,
            TConnection connection,
            TConnectionInformation connectionInformation,
            IProductInformation productInformation)
        {
            ReplyTo = replyTo;
            Nodes = nodes;
            Connection = connection;
            ConnectionInformation = connectionInformation;
            ProductInformation = productInformation;
            FaultIdentifiers = faultIdentifiers;
        }
    }
}
