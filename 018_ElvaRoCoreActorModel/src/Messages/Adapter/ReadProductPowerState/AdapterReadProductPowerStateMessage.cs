using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ReadProductPowerState;

/// <summary>
/// Represents the application-level request to read the current product power state.
/// </summary>
internal class AdapterReadProductPowerStateMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterReadProductPowerStateMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="busActors">Available bus actors keyed by connection information that is used to establish a connection.</param>
    public AdapterReadProductPowerStateMessage(
        IActorRef replyTo,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // The reply target is required. The bus actor map is optional.
        ArgumentNullException.ThrowIfNull(replyTo);

        ReplyTo = replyTo;
        // May be null when no bus actors were supplied by the caller.
        BusActors = busActors;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the available bus actors that can be used to establish connectivity.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }
}
