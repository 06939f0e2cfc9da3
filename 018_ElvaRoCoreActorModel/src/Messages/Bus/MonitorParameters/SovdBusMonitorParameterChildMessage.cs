/*
 * Message that bundles everything needed to monitor SOVD parameters: connection and its
 * information, product, partner id, interval, parameter inputs, node actors and a cancellation
 * token. It has a single constructor that demands every reference argument. Unlike
 * SovdBusMonitorParameterMessage, it derives straight from MessageBase and takes
 * IListParameterInput rather than IMonitorParameterInput.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters
{
    internal class SovdBusMonitorParameterChildMessage : MessageBase
    {
        public IActorRef ReplyTo { get; }

        public ISovdConnection Connection { get; }

        public ISovdConnectionInformation ConnectionInformation { get; }

        public IProductInformation ProductInformation { get; }

        public string PartnerId { get; }

        public TimeSpan MonitoringInterval { get; }

        public IReadOnlyList<IListParameterInput> ListParameterInputs { get; }

        /// <summary>
        /// Keyed by IIso15765SovdNode, the same node type that SovdBusMonitorParameterMessage uses
        /// for its node actors.
        /// </summary>
        public IReadOnlyDictionary<IIso15765SovdNode, IActorRef> NodeActors { get; }

        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// Each reference argument is checked in order, and the first null one raises
        /// ArgumentNullException. Empty lists, an empty map or an empty partner id pass.
        /// monitoringInterval and cancellationToken are value types and are stored unchecked.
        /// </summary>
        public SovdBusMonitorParameterChildMessage(IActorRef replyTo,
                    ISovdConnection connection,
                    ISovdConnectionInformation connectionInformation,
                    IProductInformation productInformation,
                    string partnerId,
                    TimeSpan monitoringInterval,
                    IReadOnlyList<IListParameterInput> listParameterInputs,
                    IReadOnlyDictionary<IIso15765SovdNode, IActorRef> nodeActors,
                    CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(replyTo);
            ArgumentNullException.ThrowIfNull(connection);
            ArgumentNullException.ThrowIfNull(connectionInformation);
            ArgumentNullException.ThrowIfNull(productInformation);
            ArgumentNullException.ThrowIfNull(partnerId);
            ArgumentNullException.ThrowIfNull(listParameterInputs);
            ArgumentNullException.ThrowIfNull(nodeActors);

            ReplyTo = replyTo;
            Connection = connection;
            ConnectionInformation = connectionInformation;
            ProductInformation = productInformation;
            PartnerId = partnerId;
            MonitoringInterval = monitoringInterval;
            ListParameterInputs = listParameterInputs;
            NodeActors = nodeActors;
            CancellationToken = cancellationToken;
        }
    }
}
