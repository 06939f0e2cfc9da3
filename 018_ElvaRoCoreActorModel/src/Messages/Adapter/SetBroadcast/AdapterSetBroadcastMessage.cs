using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;

/// <summary>
///     Represents the application-level request to configure broadcast
///     recipient membership for an adapter instance.
/// </summary>
internal class AdapterSetBroadcastMessage : MessageBase
{
    /// <summary>
    ///     Gets a value indicating whether broadcast is to be enabled.
    /// </summary>
    public bool EnableBroadcast { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="AdapterSetBroadcastMessage" /> class.
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" />.</param>
    /// <param name="enableBroadcast">Whether broadcast is to be enabled.</param>
    /// <param name="nodeIds">The node IDs to add or remove.</param>
    /// <param name="busActors">The bus actors keyed by their connection information that is used to establish a connection.</param>
    public AdapterSetBroadcastMessage(
        IActorRef replyTo,
        bool enableBroadcast,
        IReadOnlyList<INodeId>? nodeIds = null,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // Only the reply target is required. Both the node list and the bus actor map may be null.
        ArgumentNullException.ThrowIfNull(replyTo);

        ReplyTo = replyTo;
        EnableBroadcast = enableBroadcast;
        BusActors = busActors;
        // A null node list is kept as null and not turned into an empty list, so receivers can
        // tell "none given" apart from "empty list given".
        NodeIds = nodeIds;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the bus actors available for connection establishment.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }

    /// <summary>
    /// Gets the node IDs to include in the broadcast list, or null if none were given.
    /// </summary>
    public IReadOnlyList<INodeId>? NodeIds { get; }
}
