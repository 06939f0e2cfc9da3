/*
 * SOVD variant of parameter monitoring, built on BusMonitorParametersMessageBase with
 * IIso15765SovdNode as the node type. It adds an ISovdConnection, its connection information and a
 * map of node actors.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters
{
    internal class SovdBusMonitorParameterMessage : BusMonitorParametersMessageBase<IIso15765SovdNode>
    {
        public ISovdConnection Connection { get; }

        public ISovdConnectionInformation ConnectionInformation { get; }

        public IReadOnlyDictionary<IIso15765SovdNode, IActorRef> NodeActors { get; }

        /// <summary>
        /// Leaves Connection, ConnectionInformation and NodeActors null. The base checks replyTo
        /// and partnerId.
        /// </summary>
        public SovdBusMonitorParameterMessage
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
        /// The argument order differs from the short constructor: partnerId comes after
        /// productInformation, and cancellationToken comes last with a default equal to
        /// CancellationToken.None. The base checks run first, then connection and
        /// connectionInformation are checked, while nodeActors may be null.
        /// </summary>
        public SovdBusMonitorParameterMessage
        (
            IActorRef replyTo,
            ISovdConnection connection,
            ISovdConnectionInformation connectionInformation,
            IProductInformation productInformation,
            string partnerId,
            TimeSpan monitoringInterval,
            IReadOnlyList<IMonitorParameterInput> monitorParameterInputs = null,
            IReadOnlyDictionary<IIso15765SovdNode, IActorRef> nodeActors = null,
            CancellationToken cancellationToken = default
        ) : this(replyTo, partnerId, productInformation, cancellationToken, monitoringInterval, monitorParameterInputs)
        {
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(connectionInformation);

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActors = nodeActors;
        }
    }
}
