/*
 * SOVD counterpart of the parameter-listing request. It has the shape of BusListParametersMessage
 * but is typed on ISovdConnection and ISovdConnectionInformation and lacks the DTC-control and MSW
 * flags. It derives straight from MessageBase rather than from BusListParametersMessage, so it
 * cannot be assigned to that type.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListParameters
{
    internal class SovdBusListParametersMessage : MessageBase
    {
        public IActorRef ReplyTo { get; }

        public ISovdConnection Connection { get; }

        public ISovdConnectionInformation ConnectionInformation { get; }

        public IProductInformation ProductInformation { get; }

        public string PartnerId { get; }

        public IReadOnlyList<IListParameterInput> ListParameterInputs { get; }

        public IReadOnlyDictionary<INode, IActorRef> NodeActors { get; }

        /// <summary>
        /// Starts at Value and is replaced only when a parameterProperty is provided, so it is
        /// never null after construction.
        /// </summary>
        public ParameterProperty? ParameterProperty { get; } = ValueObjects.ParameterAggregate.ParameterProperty.Value;

        /// <summary>
        /// Checks only replyTo. Connection, ConnectionInformation and NodeActors remain null on
        /// this path.
        /// </summary>
        public SovdBusListParametersMessage
            (
                IActorRef replyTo,
                string partnerId,
                IProductInformation productInformation,
                IReadOnlyList<IListParameterInput> listParameterInputs = null
            )
        {
            ArgumentNullException.ThrowIfNull(replyTo);

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;
            ListParameterInputs = listParameterInputs;
        }

        /// <summary>
        /// Chains to the first constructor, so replyTo is checked before connection.
        /// connectionInformation and nodeActors are stored unchecked and may be null.
        /// </summary>
        public SovdBusListParametersMessage
        (
            IActorRef replyTo,
            ISovdConnection connection,
            string partnerId,
            ISovdConnectionInformation connectionInformation,
            IProductInformation productInformation,
            IReadOnlyList<IListParameterInput> listParameterInputs = null,
            IReadOnlyDictionary<INode, IActorRef> nodeActors = null,
            ParameterProperty? parameterProperty = null
        ) :
        this(replyTo, partnerId, productInformation, listParameterInputs)
        {
            ArgumentNullException.ThrowIfNull(connection);

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActors = nodeActors;

            // set the expected parameter property if provided otherwise the default will be used. 
            if (parameterProperty.HasValue)
            {
                ParameterProperty = parameterProperty.Value;
            }
        }
    }
}
