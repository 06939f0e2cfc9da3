/*
 * Abstract base for node-listing requests, generic over the node id, connection information and
 * connection types. Three protected constructors fill its read-only properties: one takes a reply
 * target and a listing mode, one takes connection information, and one chains to the first and
 * adds both a connection and its information. NodeIds is null in every constructor unless a list
 * is passed.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal abstract class BusListNodesMessageBase<TNodeId, TConnectionInformation, TConnection> : MessageBase
        where TNodeId : INodeId where TConnectionInformation : IConnectionInformation
    {
        /// <summary>
        /// Only replyTo is checked. Mode defaults to Resolve, and Connection and
        /// ConnectionInformation keep their default values.
        /// </summary>
        protected BusListNodesMessageBase(IActorRef replyTo, ListNodesMode mode = ListNodesMode.Resolve, IReadOnlyList<TNodeId> nodeIds = default)
        {
            ArgumentNullException.ThrowIfNull(replyTo);

            ReplyTo = replyTo;
            Mode = mode;
            NodeIds = nodeIds;
        }

        /// <summary>
        /// Checks connectionInformation but not replyTo, so ReplyTo can be null on this path. Mode
        /// is never assigned here, so it holds the default value of ListNodesMode rather than
        /// Resolve, and Connection keeps its default.
        /// </summary>
        protected BusListNodesMessageBase(IActorRef replyTo, TConnectionInformation connectionInformation, IReadOnlyList<TNodeId> nodeIds = default)
        {
            ArgumentNullException.ThrowIfNull(connectionInformation);

            ReplyTo = replyTo;
            ConnectionInformation = connectionInformation;
            NodeIds = nodeIds;
        }

        /// <summary>
        /// The first constructor runs before this body, so a null replyTo throws before connection
        /// or connectionInformation are checked.
        /// </summary>
        protected BusListNodesMessageBase(IActorRef replyTo, TConnection connection, TConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve, IReadOnlyList<TNodeId> nodeIds = default)
        : this(replyTo, mode, nodeIds)
        {
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(connectionInformation);

            Connection = connection;
            ConnectionInformation = connectionInformation;
        }

        public IReadOnlyList<TNodeId> NodeIds { get; }

        public IActorRef ReplyTo { get; }

        public TConnection Connection { get; }

        public ListNodesMode Mode { get; }

        public TConnectionInformation ConnectionInformation { get; }
    }
}
