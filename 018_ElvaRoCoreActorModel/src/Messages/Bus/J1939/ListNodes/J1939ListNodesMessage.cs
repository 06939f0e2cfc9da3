/*
 * Request to list nodes on a J1939 bus, holding the connection, reply target, messenger
 * coordinator actor and optional node identifiers that stay null when omitted.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListNodes;

/// <summary>
/// Unlike most requests here, it does not derive from MessageBase.
/// </summary>
internal class J1939ListNodesMessage
{
    #region Constructors

    public J1939ListNodesMessage(IConnection connection,
        IActorRef replyTo,
        IActorRef messengerCoordinatorActor,
        IReadOnlyList<IJ1939NodeId> nodeIds = null)
    {
        Connection = connection;
        ReplyTo = replyTo;
        MessengerCoordinatorActor = messengerCoordinatorActor;
        NodeIds = nodeIds;
    }

    #endregion

    #region Properties

    public IConnection Connection { get; }

    public IReadOnlyList<IJ1939NodeId> NodeIds { get; }

    public IActorRef ReplyTo { get; }
    public IActorRef MessengerCoordinatorActor { get; }

    #endregion
}
