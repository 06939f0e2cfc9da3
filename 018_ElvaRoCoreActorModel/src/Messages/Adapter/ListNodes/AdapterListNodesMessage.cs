using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;

/// <summary>
///     Represents the application-level request to list nodes.
/// </summary>
internal class AdapterListNodesMessage : MessageBase
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="AdapterListNodesMessage" /> class.
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef" />.</param>
    /// <param name="nodeIds">Optional node IDs.</param>
    /// <param name="mode">The operational mode of the request.</param>
    /// <param name="adapter">Optional adapter reference.</param>
    /// <param name="busActors">Optional bus actors keyed by connection information.</param>
    public AdapterListNodesMessage(
        IActorRef replyTo,
        IReadOnlyList<INodeId>? nodeIds = null,
        ListNodesMode mode = ListNodesMode.Resolve,
        IAdapter? adapter = null,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // Only the reply target is required. Every other argument has a default and may be null.
        ArgumentNullException.ThrowIfNull(replyTo);

        // A null node list is kept as null and is not replaced with an empty list.
        NodeIds = nodeIds;
        ReplyTo = replyTo;
        // Defaults to ListNodesMode.Resolve when the caller does not choose a mode.
        Mode = mode;
        Adapter = adapter;
        BusActors = busActors;
    }

    /// <summary>
    /// Gets the node IDs to operate on, or null if none were given.
    /// </summary>
    public IReadOnlyList<INodeId>? NodeIds { get; }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the bus actors available for connection establishment.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }

    /// <summary>
    /// Gets the operational mode of the request.
    /// </summary>
    public ListNodesMode Mode { get; }

    /// <summary>
    /// Gets the optional adapter reference.
    /// </summary>
    public IAdapter? Adapter { get; }
}
