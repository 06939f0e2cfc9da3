/*
 * Request to monitor parameters at a set interval, generic over the node type that keys the node
 * actors. The short constructor hands everything to BusMonitorParametersMessageBase. The
 * connection constructor chains to it and then adds a connection, its information and a map from
 * node to actor.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters
{
    internal class BusMonitorParametersMessage<TNode> : BusMonitorParametersMessageBase<TNode> where TNode : INode
    {
        public IConnection Connection { get; }

        /// <summary>
        /// Connection, ConnectionInformation and NodeActors stay null on this path. The base checks
        /// replyTo and partnerId.
        /// </summary>
        public BusMonitorParametersMessage
        (
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            CancellationToken cancellationToken,
            TimeSpan monitoringInterval,
            IReadOnlyList<IMonitorParameterInput> monitorParameterInputs = null
        ) : base(replyTo, partnerId, productInformation, cancellationToken, monitoringInterval, monitorParameterInputs)
        {
        }

        /// <summary>
        /// The base checks replyTo and partnerId before this body checks connection.
        /// connectionInformation and nodeActors may be null, and inputs default to null.
        /// </summary>
        public BusMonitorParametersMessage
        (
            IActorRef replyTo,
            IConnection connection,
            string partnerId,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            CancellationToken cancellationToken,
            TimeSpan monitoringInterval,
            IReadOnlyList<IMonitorParameterInput> monitorParameterInputs = null,
            IReadOnlyDictionary<TNode, IActorRef> nodeActors = null
        ) : this(replyTo, partnerId, productInformation, cancellationToken, monitoringInterval, monitorParameterInputs)
        {
            ArgumentNullException.ThrowIfNull(connection);

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActors = nodeActors;
        }

        public IConnectionInformation ConnectionInformation { get; }

        public IReadOnlyDictionary<TNode, IActorRef> NodeActors { get; }
    }
}
