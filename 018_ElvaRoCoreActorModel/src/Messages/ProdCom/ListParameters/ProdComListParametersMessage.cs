using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListParameters;

/// <summary>
///     Represents the protocol message used to start parameter value reading from product identification to execution on the
///     prodcom executor actor.
/// </summary>
/// <param name="observer">The observer that will receive list parameter results and lifecycle callbacks.</param>
/// <param name="productInformation">The immutable product metadata used to resolve product-specific readable parameter mappings.</param>
/// <param name="adapterActors">The adapter actor references that should receive forwarded list parameter results.</param>
/// <param name="partnerId">The original caller or partner identifier, preserved for logging and session spreading.</param>
/// <param name="listParameterInputs">The immutable collection of parameter read requests including node IDs and service identifiers.</param>
/// <param name="disableDtcControl">
///     Preserves the read execution path for explicit snapshot workflows while still allowing
///     the executor actor to log when the request is available.
/// </param>
internal class ProdComListParametersMessage(
    IObserver<IListParametersResult> observer,
    IProductInformation productInformation,
    IReadOnlyList<IActorRef> adapterActors,
    string partnerId,
    IReadOnlyList<IListParameterInput> listParameterInputs,
    bool disableDtcControl = false) : ExecutorMessageBase<IListParametersResult>(observer ?? throw new ArgumentNullException(nameof(observer)))
{
    /// <summary>
    ///     Gets the product information used by the executor actor to resolve product-specific parameter mappings.
    /// </summary>
    public IProductInformation ProductInformation { get; } = productInformation ?? throw new ArgumentNullException(nameof(productInformation));

    /// <summary>
    ///     Gets the adapter actor references that should receive the forwarded list parameter results.
    /// </summary>
    public IReadOnlyList<IActorRef> AdapterActors { get; } = adapterActors;

    /// <summary>
    ///     Gets the original caller or partner identifier.
    /// </summary>
    public string PartnerId { get; } = partnerId;

    /// <summary>
    ///     Gets the immutable collection of parameter read requests to execute.
    /// </summary>
    public IReadOnlyList<IListParameterInput> ListParameterInputs { get; } = listParameterInputs ?? throw new ArgumentNullException(nameof(listParameterInputs));

    /// <summary>
    ///     Gets a value indicating whether active DTC suppression is disabled for the request.
    /// </summary>
    public bool DisableDtcControl { get; } = disableDtcControl;
}
