using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;

/// <summary>
///     Message that requests an j1939 message to list nodes.
/// </summary>
internal class J1939BusListNodesMessage
    : BusListNodesMessageBase<IJ1939NodeId, IJ1939ConnectionInformation, IConnection>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="J1939BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="mode"></param>
    /// <param name="nodeIds"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public J1939BusListNodesMessage(IActorRef replyTo, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IJ1939NodeId>? nodeIds = null)
        : base(replyTo, mode, nodeIds)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="J1939BusListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="messengerCoordinatorActor"></param>
    /// <param name="connection"></param>
    /// <param name="connectionInformation"></param>
    /// <param name="mode"></param>
    /// <param name="nodeIds"></param>
    /// <exception cref="System.ArgumentNullException"><c>replyTo</c> is <c>null</c>.</exception>
    public J1939BusListNodesMessage(IActorRef replyTo, IActorRef messengerCoordinatorActor, IConnection connection,
        IJ1939ConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve,
        IReadOnlyList<IJ1939NodeId>? nodeIds = null)
        : base(replyTo, connection, connectionInformation, mode, nodeIds)
    {
        // Only the constructor that takes a connection sets this. The other constructor leaves it
        // null, despite the non-nullable type.
        MessengerCoordinatorActor = messengerCoordinatorActor;
    }

    /// <summary>
    ///     Gets the refereence to the messenger coordinator.
    /// </summary>
    public IActorRef MessengerCoordinatorActor { get; }
}
