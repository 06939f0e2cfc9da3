/*
 * Ties one request/response service to the application-layer coordinator. The constructor gives
 * ServiceBase the coordinator and the bytes 0x01 and 0x41. Both Request overloads forward to the
 * shared base Request path, with or without a pre-send callback. The HandlePositiveIndication
 * override builds this service's ConfirmParams from the reply bytes it is handed.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15031.ApplicationLayer.LocalHandler;

/// <summary>
/// Represents a service that generates a RequestCurrentPowertrainDiagnosticData message.
/// </summary>
internal class RequestCurrentPowertrainDiagnosticData : ServiceBase<RequestCurrentPowertrainDiagnosticData>, IRequestCurrentPowertrainDiagnosticData
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestCurrentPowertrainDiagnosticData"/> class.
    /// </summary>
    /// <param name="coordinator">The Application Layer Coordinator.</param>
    public RequestCurrentPowertrainDiagnosticData(ICoordinator coordinator):base(coordinator, 0x01, 0x41)
    {
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso15031.ApplicationLayer.RequestCurrentPowertrainDiagnosticData.RequestParams request)
    {
        // Passes an empty nullable timing value and a null callback, so neither per-call timing
        // nor a pre-send action is given.
        base.Request(request, default(TimingParameters?), null);
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso15031.ApplicationLayer.RequestCurrentPowertrainDiagnosticData.RequestParams request,
        Action beforeSendingRequest)
    {
        // Named argument: only the callback is supplied, and the other base parameters keep their
        // defaults.
        base.Request(request, beforeSendingRequest: beforeSendingRequest);
    }

    /// <inheritdoc />
    internal override BaseConfirmParams HandlePositiveIndication(
        Communication.Iso15765.NetworkLayer.MessageType messageType, 
        AI ai, 
        byte[] messageData, 
        uint length, 
        Communication.Iso15765.NetworkLayer.Result result,
        uint timestamp)
    {
        // Parsing of the reply is left to ConfirmParams, which gets the address info, the raw
        // buffer and the length cast to int.
        return new Communication.Iso15031.ApplicationLayer.RequestCurrentPowertrainDiagnosticData.ConfirmParams(ai, messageData, (int)length);
    }
}
