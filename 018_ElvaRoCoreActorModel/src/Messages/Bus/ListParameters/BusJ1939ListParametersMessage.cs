/*
 * J1939 form of the parameter-listing request. Both constructors pass an empty partner id to
 * BusListParametersMessage. The connection path also carries a messenger coordinator actor.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListParameters
{
    internal class BusJ1939ListParametersMessage : BusListParametersMessage
    {
        public IActorRef MessengerCoordinatorActor { get; }

        /// <summary>
        /// Forwards to the base without a connection, so Connection, ConnectionInformation,
        /// NodeActors and MessengerCoordinatorActor stay null. ParameterProperty keeps its Value
        /// default, and both flags are false.
        /// </summary>
        public BusJ1939ListParametersMessage(
            IActorRef replyTo,
            IProductInformation productInformation,
            IReadOnlyList<IListParameterInput> listParameterInputs = null) :
            base(replyTo: replyTo, partnerId: string.Empty, productInformation: productInformation, listParameterInputs: listParameterInputs) { }

        /// <summary>
        /// Passes a null parameterProperty, so the base keeps ParameterProperty at Value, and
        /// nodeActors is always null. The base checks replyTo and connection. messengerCoordinator
        /// is stored without a check.
        /// </summary>
        public BusJ1939ListParametersMessage(IActorRef replyTo,
            IConnection connection,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            IActorRef messengerCoordinator,
            IReadOnlyList<IListParameterInput> listParameterInputs = null) :
            base(replyTo: replyTo,
            connection: connection, partnerId: string.Empty,
            connectionInformation: connectionInformation,
            productInformation: productInformation, listParameterInputs: listParameterInputs,
            nodeActors: null,
            parameterProperty: null)
        {
            MessengerCoordinatorActor = messengerCoordinator;
        }
    }
}
