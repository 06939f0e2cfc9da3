/*
 * Request to list parameters for a product, optionally bound to a live connection and to actors
 * keyed by node. The short constructor sets the reply target, partner id, product information,
 * inputs and two flags. The connection constructor chains to it and then adds the connection
 * details, node actors and an optional parameter property. All properties are get-only and are set
 * only during construction. INode and ParameterProperty are aliased to the NodeAggregate and
 * ParameterAggregate types.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListParameters
{
    internal class BusListParametersMessage : MessageBase
    {
        public IActorRef ReplyTo { get; }

        public IConnection Connection { get; }

        public IConnectionInformation ConnectionInformation { get; }

        public IProductInformation ProductInformation { get; }

        public string PartnerId { get; }

        public IReadOnlyList<IListParameterInput> ListParameterInputs { get; }

        public IReadOnlyDictionary<INode, IActorRef> NodeActors { get; }

        /// <summary>
        /// Defaults to Value; it becomes something else only when the connection
        /// constructor receives a value.
        /// </summary>
        public ParameterProperty? ParameterProperty { get; } = ValueObjects.ParameterAggregate.ParameterProperty.Value;

        public bool DisableDtcControl { get; }

        public bool IgnoreMswPresence { get; }

        /// <summary>
        /// Only replyTo is null-checked, so partnerId, productInformation and listParameterInputs
        /// may be null. On this path Connection, ConnectionInformation and NodeActors stay null,
        /// and ParameterProperty stays Value. Both flags default to false.
        /// </summary>
        public BusListParametersMessage
            (
                IActorRef replyTo,
                string partnerId,
                IProductInformation productInformation,
                IReadOnlyList<IListParameterInput> listParameterInputs = null,
                bool disableDtcControl = false,
                bool ignoreMswPresence = false
            )
        {
            ArgumentNullException.ThrowIfNull(replyTo);

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;
            ListParameterInputs = listParameterInputs;
            DisableDtcControl = disableDtcControl;
            IgnoreMswPresence = ignoreMswPresence;
        }

        /// <summary>
        /// The chained constructor runs first, so replyTo is checked before connection.
        /// connectionInformation and nodeActors are stored without checks.
        /// </summary>
        public BusListParametersMessage
            (
                IActorRef replyTo,
                IConnection connection,
                string partnerId,
                IConnectionInformation connectionInformation,
                IProductInformation productInformation,
                IReadOnlyList<IListParameterInput> listParameterInputs = null,
                IReadOnlyDictionary<INode, IActorRef> nodeActors = null,
                ParameterProperty? parameterProperty = null,
                bool disableDtcControl = false,
                bool ignoreMswPresence = false
            ) :
            this(replyTo, partnerId, productInformation, listParameterInputs, disableDtcControl, ignoreMswPresence)
        {
            ArgumentNullException.ThrowIfNull(connection);

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActors = nodeActors;

            // set the expected parameter property if provided otherwise the default will be used.
            if (parameterProperty.HasValue)
            {
                // For example, passing null leaves the Value default in place, while passing a
                // specific ParameterProperty stores that member instead.
                ParameterProperty = parameterProperty.Value;
            }
        }
    }
}
