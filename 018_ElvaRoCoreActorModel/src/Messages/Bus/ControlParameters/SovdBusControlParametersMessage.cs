/*
 * Sovd form of the control-parameters bus request. It fixes the node type to IIso15765SovdNode and
 * uses the Sovd connection types. It inherits the base's checks on replyTo and partnerId. The long
 * constructor also requires an ISovdConnection and adds its connection information and an optional
 * map from each node to its actor.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters
{
    internal class SovdBusControlParametersMessage : BusControlParametersMessageBase<IIso15765SovdNode>
    {
        //Composition
        public SovdBusControlParametersMessage(
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null
            ) : base(replyTo, partnerId, productInformation, controlParameterInputs)
        {
        }

        //Composition
        public SovdBusControlParametersMessage(
            IActorRef replyTo,
            ISovdConnection connection,
            string partnerId,
            ISovdConnectionInformation connectionInformation,
            IProductInformation productInformation,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null,
            IReadOnlyDictionary<IIso15765SovdNode, IActorRef> nodeActors = null
            ) : this(replyTo, partnerId, productInformation, controlParameterInputs)
        {
            // Checked only after the chained constructor has validated replyTo and partnerId.
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActors = nodeActors;
        }

        /// <summary>
        /// Declared here rather than in the base, so it is typed as ISovdConnection. It stays null
        /// when the short constructor is used.
        /// </summary>
        public ISovdConnection Connection { get; }
        public ISovdConnectionInformation ConnectionInformation { get; }
        public IReadOnlyDictionary<IIso15765SovdNode, IActorRef> NodeActors { get; }
    }
}
