/*
 * J1939 product identification request that adds the messenger coordinator actor to the base
 * request; unlike the base constructor, the connection parameter has no default, so callers must
 * pass one explicitly.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;

internal class J1939BusIdentifyProductMessage : BusIdentifyProductMessageBase
{
    #region Constructors

    public J1939BusIdentifyProductMessage(
        IActorRef replyTo,
        IActorRef messengerCoordinatorActor,
        IConnection connection,
        ValueObjects.ArchitectureAggregate.IConnectionInformation? connectionInformation = null)
        : base(replyTo, connection, connectionInformation)
    {
        MessengerCoordinatorActor = messengerCoordinatorActor;
    }

    #endregion

    #region Properties

    public IActorRef MessengerCoordinatorActor { get; }

    #endregion
}
