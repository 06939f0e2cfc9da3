using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;

/// <summary>
/// Represents the application-level request to list multiple parameters.
/// </summary>
internal class AdapterListParametersMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterListParametersMessage"/> class.
    /// </summary>
    /// <param name="replyTo">The actor that receives progress and completion updates.</param>
    /// <param name="partnerId">The partner identifier.</param>
    /// <param name="productInformation">The product information.</param>
    /// <param name="listParameterInputs">The list parameter inputs.</param>
    /// <param name="busActors">Available bus actors keyed by connection information that is used to establish a connection.</param>
    /// <param name="disableDtcControl">When true, no Control DTC Setting messages will be sent during parameter reading.</param>
    public AdapterListParametersMessage(
        IActorRef replyTo,
        string partnerId,
        IProductInformation productInformation,
        IReadOnlyList<IListParameterInput> listParameterInputs,
        IReadOnlyDictionary<IConnectionInformation, IActorRef>? busActors = null,
        bool disableDtcControl = false)
    {
        // The partner id is not checked, so a null value is stored as given. The reply target,
        // product and inputs are required.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(productInformation);
        ArgumentNullException.ThrowIfNull(listParameterInputs);

        ReplyTo = replyTo;
        // May be null, because this constructor applies no null check to it.
        PartnerId = partnerId;
        ProductInformation = productInformation;
        ListParameterInputs = listParameterInputs;
        BusActors = busActors;
        // Defaults to false, which means DTC control messages are sent during parameter reading
        // unless the caller opts out.
        DisableDtcControl = disableDtcControl;
    }

    /// <summary>
    /// Gets the reply actor reference for acknowledgment and completion messages.
    /// </summary>
    public IActorRef ReplyTo { get; }

    /// <summary>
    /// Gets the partner identifier associated with this request.
    /// </summary>
    public string PartnerId { get; }

    /// <summary>
    /// Gets the product information.
    /// </summary>
    public IProductInformation ProductInformation { get; }

    /// <summary>
    /// Gets the input parameters for listing.
    /// </summary>
    public IReadOnlyList<IListParameterInput> ListParameterInputs { get; }

    /// <summary>
    /// Gets the available bus actors that can be used to establish connectivity.
    /// </summary>
    public IReadOnlyDictionary<IConnectionInformation, IActorRef>? BusActors { get; }

    /// <summary>
    /// Gets a value indicating whether Control DTC Setting messages should be skipped during parameter reading.
    /// </summary>
    public bool DisableDtcControl { get; }
}
