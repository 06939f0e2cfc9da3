/*
 * Abstract base for parameter-monitoring requests. It holds the fields that
 * BusMonitorParametersMessage and SovdBusMonitorParameterMessage share: the reply target, partner
 * id, product information, cancellation token, monitoring interval and inputs.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters
{
    internal abstract class BusMonitorParametersMessageBase<TNode> : MessageBase where TNode : INode
    {
        /// <summary>
        /// replyTo and partnerId must be non-null, though an empty partner id passes.
        /// productInformation and monitorParameterInputs may be null. monitoringInterval is stored
        /// without a range check, so a zero or negative span reaches the receiver as given.
        /// </summary>
        protected BusMonitorParametersMessageBase(IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            CancellationToken cancellationToken,
            TimeSpan monitoringInterval,
            IReadOnlyList<IMonitorParameterInput> monitorParameterInputs = null)
        {
            ArgumentNullException.ThrowIfNull(replyTo);
            ArgumentNullException.ThrowIfNull(partnerId);

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;
            CancellationToken = cancellationToken;
            MonitoringInterval = monitoringInterval;
            MonitorParameterInputs = monitorParameterInputs;
        }

        public IActorRef ReplyTo { get; }

        public string PartnerId { get; }

        public IProductInformation ProductInformation { get; }

        public CancellationToken CancellationToken { get; }

        public TimeSpan MonitoringInterval { get; }

        public IReadOnlyList<IMonitorParameterInput> MonitorParameterInputs { get; }
    }
}
