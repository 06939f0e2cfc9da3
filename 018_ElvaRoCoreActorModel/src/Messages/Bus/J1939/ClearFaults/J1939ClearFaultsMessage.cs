/*
 * Request to clear faults on a J1939 bus, bundling the connection, the actor to reply to, the
 * messenger coordinator actor and an optional list of nodes.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ClearFaults;

internal class J1939ClearFaultsMessage : MessageBase
{
    #region Constructors

    public J1939ClearFaultsMessage(IConnection connection,
        IActorRef replyTo,
        IActorRef messengerCoordinatorActor,
        IReadOnlyList<IJ1939Node> nodes = null)
    {
        Connection = connection;
        ReplyTo = replyTo;
        MessengerCoordinatorActor = messengerCoordinatorActor;
        // Nodes stays null when no list is given, and none of the arguments is checked for null
        // here.
        Nodes = nodes;
    }

    #endregion

    #region Properties

    public IConnection Connection { get; }

    public IActorRef ReplyTo { get; }
    public IActorRef MessengerCoordinatorActor { get; }
    public IReadOnlyList<IJ1939Node> Nodes { get; }

    #endregion
}
