using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.MonitorConnection;

/// <summary>
/// Message to start the monitoring process.
/// </summary>
internal class AdapterMonitorConnectionMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorConnectionMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The reply actor reference.</param>
    public AdapterMonitorConnectionMessage(IActorRef replyTo)
    {
        // The reply target is not null-checked in this constructor.
        ReplyTo = replyTo;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorConnectionMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The reply actor reference.</param>
    /// <param name="adapter">The adapter to monitor.</param>
    /// <param name="busActorList">The list of bus actors.</param>
    public AdapterMonitorConnectionMessage(
        IActorRef replyTo,
        IRp1210Adapter adapter,
        IImmutableList<KeyValuePair<IConnectionInformation, IActorRef>> busActorList)
        : this(replyTo)
    {
        // The other constructor chains here first, so the reply target is set before the adapter
        // and list. When only the reply target is passed, the adapter and bus actor list stay
        // null.
        Adapter = adapter;
        // The bus actors arrive as an immutable list of key/value pairs rather than a dictionary,
        // so the sender cannot change the contents after sending.
        BusActorList = busActorList;
    }

    /// <summary>
    /// Gets the adapter being monitored.
    /// </summary>
    public IRp1210Adapter? Adapter { get; }

    /// <summary>
    /// Gets the list of bus actors and their connection information.
    /// </summary>
    public IImmutableList<KeyValuePair<IConnectionInformation, IActorRef>>? BusActorList { get; }

    /// <summary>
    /// Gets the reply actor reference.
    /// </summary>
    public IActorRef ReplyTo { get; }
}
