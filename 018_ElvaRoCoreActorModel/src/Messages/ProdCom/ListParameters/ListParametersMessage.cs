using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListParameters;

/// <summary>
///     Represents the actor model message that initiates listing parameter values for the current product.
/// </summary>
internal class ListParametersMessage : RequestMessageBase<IListParametersResult>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ListParametersMessage" /> class.
    /// </summary>
    /// <param name="observer">The observer that will receive list parameter results and lifecycle callbacks.</param>
    /// <param name="partnerId">The original caller or partner identifier, preserved for logging and session spreading.</param>
    /// <param name="listParameterInputs">The immutable collection of parameter read requests including node IDs and service identifiers.</param>
    /// <param name="disableDtcControl">
    ///     Preserves the read execution path for explicit snapshot workflows while still allowing
    ///     the owning actor to log when the request is available.
    /// </param>
    public ListParametersMessage(
        IObserver<IListParametersResult> observer,
        string partnerId,
        IReadOnlyList<IListParameterInput> listParameterInputs,
        bool disableDtcControl = false)
        : base(observer)
    {
        // Only the input list is checked; the partner ID may be null here, whereas the
        // executor-side monitor and routine messages reject a null partner ID.
        ArgumentNullException.ThrowIfNull(listParameterInputs);

        // All three values are stored as given, so the caller's list instance is shared rather
        // than copied and later changes to it show through.
        PartnerId = partnerId;
        ListParameterInputs = listParameterInputs;
        DisableDtcControl = disableDtcControl;
    }

    /// <summary>
    ///     Gets the original caller or partner identifier.
    /// </summary>
    public string PartnerId { get; }

    /// <summary>
    ///     Gets the immutable collection of parameter read requests to execute.
    /// </summary>
    public IReadOnlyList<IListParameterInput> ListParameterInputs { get; }

    /// <summary>
    ///     Gets a value indicating whether active DTC suppression is disabled for the request.
    /// </summary>
    public bool DisableDtcControl { get; }
}
