using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.J1939.Engine;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;

/// <summary>
///     Message that requests a bus to list lamps on a j1939 node.
/// </summary>
internal class J1939BusListLampsMessage : MessageBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="J1939BusListLampsMessage" /> class.
    /// </summary>
    /// <param name="replyTo">Reference to the actor that should recieve the response.</param>
    /// <param name="connection"></param>
    /// <param name="messangerCoordinator"></param>
    /// <param name="acknowledgeCache"></param>
    public J1939BusListLampsMessage(IActorRef replyTo, IConnection connection, IActorRef messangerCoordinator,
        IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache)
    {
        // Unlike BusListLampsMessage, nothing here is null-checked. All four references are stored
        // as given.
        ReplyTo = replyTo;
        Connection = connection;
        MessengerCoordinator = messangerCoordinator;
        // The dictionary is held by reference, so later changes to the caller's instance are
        // visible through this message.
        AcknowledgeCache = acknowledgeCache;
    }

    /// <summary>
    ///     Gets a reference to the actor that should receive the response.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    ///     Gets the referece to the connection.
    /// </summary>
    public IConnection Connection { get; }

    /// <summary>
    ///     Gets the referece to the messenger coordinator.
    /// </summary>
    public IActorRef MessengerCoordinator { get; }
    
    /// <summary>Gets the cache of acknowledge responses.</summary>
    public IReadOnlyDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> AcknowledgeCache { get; }

}
