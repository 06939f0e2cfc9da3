using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ResetNode;

/// <summary>
///     Represents the application-level request to reset nodes of a specified node type.
/// </summary>
internal class AdapterResetNodeMessage : MessageBase
{
    /// <summary>
    ///     Gets the bus actors available for connection establishment.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }

    /// <summary>
    ///     Gets the type of reset.
    /// </summary>
    public NodeResetType ResetType { get; }

    /// <summary>
    ///     Gets the node IDs to reset, or null if none were given.
    /// </summary>
    public IReadOnlyList<INodeId>? NodeIds { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterResetNodeMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef"/>.</param>
    /// <param name="resetType">The reset type.</param>
    /// <param name="nodeIds">The node IDs.</param>
    /// <param name="busActors">The collection of bus actors.</param>
    public AdapterResetNodeMessage(
        IActorRef replyTo,
        NodeResetType resetType,
        IReadOnlyList<INodeId>? nodeIds = null,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // Only the reply target can be null here, because the reset type is taken by value.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(resetType);

        ReplyTo = replyTo;
        ResetType = resetType;
        BusActors = busActors;
        // A null node list is stored as null, and an empty list is stored as empty. Nothing here
        // merges the two cases.
        NodeIds = nodeIds;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }
}
