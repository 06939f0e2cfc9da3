using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.SessionPump;

/// <summary>
///     Represents the application-level request to send SessionPump
///     broadcasts of a specified duration to all nodes.
/// </summary>
internal class AdapterExecuteSessionPumpMessage : MessageBase
{
    /// <summary>
    ///     Gets the duration of the session pump.
    /// </summary>
    public TimeSpan Duration { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterExecuteSessionPumpMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The <see cref="IActorRef"/>.</param>
    /// <param name="duration">The duration.</param>
    /// <param name="busActors">The collection of bus actors.</param>
    public AdapterExecuteSessionPumpMessage(
        IActorRef replyTo,
        TimeSpan duration,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // The reply target is required because progress and completion updates go to it.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(duration);

        ReplyTo = replyTo;
        // The duration has no range check, so a zero or negative TimeSpan is accepted here as
        // given.
        Duration = duration;
        // The bus actor map is optional and may stay null.
        BusActors = busActors;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }
    /// <summary>
    /// Gets the bus actors available for connection establishment.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }
}
