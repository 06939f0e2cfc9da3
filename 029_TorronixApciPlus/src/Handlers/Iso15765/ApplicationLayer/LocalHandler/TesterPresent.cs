using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Represents a service that generates a Tester Present message.
/// </summary>
internal class TesterPresent : ServiceBase<TesterPresent>, ITesterPresent
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TesterPresent"/> class.
    /// </summary>
    /// <param name="coordinator">The Application Layer Coordinator.</param>
    public TesterPresent(ICoordinator coordinator) : base(coordinator, 0x3E, 0x7E)
    {
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TesterPresent.RequestParams parameters,
        TimingParameters tp)
    {
        // Forwards to the base class, which builds and sends the request with the given timing.
        base.Request(parameters, tp);
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TesterPresent.RequestParams parameters)
    {
        // Null timing leaves the choice of timing values to the base class.
        base.Request(parameters, default(TimingParameters?));
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TesterPresent.RequestParams request,
        Action beforeSendingRequest)
    {
        // The callback is passed to the base class, which decides when it runs relative to
        // sending.
        base.Request(request, beforeSendingRequest: beforeSendingRequest);
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TesterPresent.RequestParams request,
        Action beforeSendingRequest,
        TimingParameters timingParameters)
    {
        // Passes both the caller's timing and the pre-send callback.
        base.Request(request, timingParameters, beforeSendingRequest);
    }

    /// <summary>
    /// This method can be overriden to process the TesterPresent Confirm parameters.
    /// i.e check the ECU response and provide the BaseConfirmParams accordingly.
    /// </summary>
    /// <param name="messageType">The type of the response message.</param>
    /// <param name="ai">The address information.</param>
    /// <param name="messageData">The message.</param>
    /// <param name="length">The message length.</param>
    /// <param name="result">The result.</param>
    /// <param name="timestamp">The timestamp.</param>
    /// <returns>A Confirm message.</returns>
    internal override BaseConfirmParams HandlePositiveIndication(
                                   Communication.Iso15765.NetworkLayer.MessageType messageType,
                                   Utilities.AI ai,
                                   byte[] messageData,
                                   uint length,
                                   Communication.Iso15765.NetworkLayer.Result result,
                                   uint timestamp)
    {
        // Wraps the positive reply unchanged; the confirm parameters read the reply bytes
        // themselves.
        BaseConfirmParams confirmParams =
            new Communication.Iso14229.ApplicationLayer.TesterPresent.ConfirmParams(ai, messageData, (int)length);
        return confirmParams;
    }
}
