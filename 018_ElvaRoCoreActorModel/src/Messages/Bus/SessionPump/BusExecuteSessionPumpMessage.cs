using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;

/// <summary>
/// A command that represents a commanded Session Pump operation; this message contains the necessary data to execute the
/// Session Pump operation
/// </summary>
internal class BusExecuteSessionPumpMessage : MessageBase
{
    /// <summary>Creates a new instance of the <see cref="BusExecuteSessionPumpMessage" /> class.</summary>
    /// <param name="replyTo">The <see cref="IActorRef" /> to reply to with progress or completion messages</param>
    /// <param name="duration">The duration for which to pump the diagnostic session</param>
    /// <param name="connection">The connection to pump sessions on</param>
    public BusExecuteSessionPumpMessage(
        IActorRef replyTo,
        TimeSpan duration,
        IConnection? connection = null)
    {
        // Duration is a value type, so the check on the next line never throws. Zero or negative
        // durations are not rejected.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(duration);
        ReplyTo = replyTo;
        Duration = duration;
        // A null connection is allowed, and this is the default when the argument is omitted.
        Connection = connection;
    }

    /// <summary>
    /// The <see cref="IActorRef" /> to reply to with progress or completion messages
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// The duration for which to pump the diagnostic session
    /// </summary>
    public TimeSpan Duration { get; }

    /// <summary>
    /// Gets the connection to pump sessions on.
    /// </summary>
    public IConnection? Connection { get; }
}
