using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.MonitorParameters;

/// <summary>
/// Represents the application-level request to monitor parameters continuously.
/// </summary>
internal class AdapterMonitorParametersMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterMonitorParametersMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="partnerId">The partner identifier.</param>
    /// <param name="productInformation">The product information.</param>
    /// <param name="monitorParameterInputs">The parameter inputs.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="monitoringInterval">The monitoring interval.</param>
    /// <param name="busActors">Available bus actors keyed by connection information that is used to establish a connection.</param>
    public AdapterMonitorParametersMessage(
        IActorRef replyTo,
        string partnerId,
        IProductInformation productInformation,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs,
        CancellationToken cancellationToken,
        TimeSpan monitoringInterval,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null)
    {
        // All required inputs are checked before any field is set, so a failed check leaves no
        // partly built message.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(partnerId);
        ArgumentNullException.ThrowIfNull(productInformation);
        ArgumentNullException.ThrowIfNull(monitorParameterInputs);
        // The token and the interval are value types, so these two checks never throw. Any range
        // rule for the interval is not enforced here.
        ArgumentNullException.ThrowIfNull(cancellationToken);
        ArgumentNullException.ThrowIfNull(monitoringInterval);

        ReplyTo = replyTo;
        // The partner id must not be null, unlike in the list-parameters request, where a null
        // partner id is stored as given.
        PartnerId = partnerId;
        ProductInformation = productInformation;
        MonitorParameterInputs = monitorParameterInputs;
        // The token is carried inside the message so that the monitoring loop started by the
        // receiver can be cancelled from outside the actor.
        CancellationToken = cancellationToken;
        // The interval is stored without a range check, so a zero interval is accepted at
        // construction.
        MonitoringInterval = monitoringInterval;
        BusActors = busActors;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the partner identifier associated with this monitoring request.
    /// </summary>
    public string PartnerId { get; }

    /// <summary>
    /// Gets the product information related to the monitored parameters.
    /// </summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    /// Gets the collection of parameters to monitor.
    /// </summary>
    public IReadOnlyList<IMonitorParameterInput> MonitorParameterInputs { get; }

    /// <summary>
    /// Gets the available bus actors that can be used to establish connectivity.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }

    /// <summary>
    /// Gets the cancellation token to cancel the operation.
    /// </summary>
    public CancellationToken CancellationToken { get; }

    /// <summary>
    /// Gets the interval between periodic monitoring updates.
    /// </summary>
    public TimeSpan MonitoringInterval { get; }
}
