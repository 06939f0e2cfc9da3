using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;

/// <summary>
///     Represents the protocol message used to start parameter monitoring from product identification to execution on the
///     prodcom executor actor.
/// </summary>
/// <param name="observer">The observer that will receive monitor parameter results and lifecycle callbacks.</param>
/// <param name="productInformation">The immutable product metadata used to resolve product-specific parameter mappings.</param>
/// <param name="adapterActors">The adapter actor references that should receive forwarded monitor parameter results.</param>
/// <param name="partnerId">The original caller or partner identifier, preserved for logging and session spreading.</param>
/// <param name="monitorParameterInputs">The immutable collection of parameter monitoring requests including sample intervals and durations.</param>
/// <param name="cancellationToken">The token used to cancel the monitoring session.</param>
/// <param name="monitoringInterval">The default monitoring interval for the executor batch.</param>
internal class ProdComMonitorParametersMessage(
    IObserver<IMonitorParametersResult> observer,
    IProductInformation productInformation,
    IReadOnlyList<IActorRef> adapterActors,
    string partnerId,
    IReadOnlyList<IMonitorParameterInput> monitorParameterInputs,
    CancellationToken cancellationToken,
    TimeSpan monitoringInterval) : ExecutorMessageBase<IMonitorParametersResult>(observer)
{
    /// <summary>
    ///     Gets the product information used by the executor actor to resolve product-specific monitoring mappings.
    /// </summary>
    public IProductInformation ProductInformation { get; } = productInformation ?? throw new ArgumentNullException(nameof(productInformation));

    /// <summary>
    ///     Gets the adapter actor references that should receive the forwarded monitor parameter results.
    /// </summary>
    public IReadOnlyList<IActorRef> AdapterActors { get; } = adapterActors;

    /// <summary>
    ///     Gets the original caller or partner identifier.
    /// </summary>
    public string PartnerId { get; } = partnerId ?? throw new ArgumentNullException(nameof(partnerId));

    /// <summary>
    ///     Gets the immutable collection of parameter monitoring requests to execute.
    /// </summary>
    public IReadOnlyList<IMonitorParameterInput> MonitorParameterInputs { get; } = monitorParameterInputs ?? throw new ArgumentNullException(nameof(monitorParameterInputs));

    /// <summary>
    ///     Gets the token used to cancel the monitoring session.
    /// </summary>
    public CancellationToken CancellationToken { get; } = cancellationToken;

    /// <summary>
    ///     Gets the default monitoring interval for the executor batch.
    /// </summary>
    public TimeSpan MonitoringInterval { get; } = monitoringInterval;
}
