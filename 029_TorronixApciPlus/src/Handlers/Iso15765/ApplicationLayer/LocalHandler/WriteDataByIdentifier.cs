/*
 * Ties one request/response service to the application-layer coordinator. The constructor gives
 * ServiceBase the coordinator and the bytes 0x2E and 0x6E. The three Request overloads forward to
 * the base Request path with caller timing, without timing, or with a pre-send callback. The
 * HandlePositiveIndication override turns the reply bytes into this service's ConfirmParams.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Represents a service that generates a WriteDataByIdentifier message.
/// </summary>
internal class WriteDataByIdentifier : ServiceBase<WriteDataByIdentifier>, IWriteDataByIdentifier
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WriteDataByIdentifier"/> class.
    /// </summary>
    /// <param name="coordinator">The Application Layer Coordinator.</param>
    public WriteDataByIdentifier(ICoordinator coordinator):base(coordinator, 0x2E, 0x6E)
    {
    }

    /// <inheritdoc/>
    public void Request(
        Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier.RequestParams request,
        TimingParameters tp)
    {
        // Timing supplied by the caller is passed on unchanged.
        base.Request(request, tp);
    }

    /// <inheritdoc/>
    public void Request(
        Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier.RequestParams request)
    {
        // An empty nullable timing value is passed, so no per-call timing is given.
        base.Request(request, default(TimingParameters?));
    }

    /// <inheritdoc/>
    public void Request(
        Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier.RequestParams request,
        Action beforeSendingRequest)
    {
        // Named argument: only the callback is supplied, and the other base parameters keep their
        // defaults.
        base.Request(request, beforeSendingRequest: beforeSendingRequest);
    }

    /// <inheritdoc/>
    internal override BaseConfirmParams HandlePositiveIndication(
        Communication.Iso15765.NetworkLayer.MessageType messageType,
        AI ai,
        byte[] messageData,
        uint length,
        Communication.Iso15765.NetworkLayer.Result result,
        uint timestamp)
    {
        // Decoding of the reply is left to ConfirmParams, which gets the address info, the buffer
        // and the length cast to int.
        return new Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier.ConfirmParams(ai, messageData, (int)length);
    }
}
