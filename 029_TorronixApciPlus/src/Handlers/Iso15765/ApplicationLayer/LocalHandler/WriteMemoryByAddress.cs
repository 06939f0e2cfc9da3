/*
 * Ties one request/response service to the application-layer coordinator. The constructor gives
 * ServiceBase the coordinator and the bytes 0x3d and 0x7d. The three Request overloads forward to
 * the base Request path with optional timing or a pre-send callback. The HandlePositiveIndication
 * override builds this service's ConfirmParams from the reply bytes.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Represents a service that generates a WriteMemoryByAddress message.
/// </summary>
internal class WriteMemoryByAddress : ServiceBase<WriteMemoryByAddress>, IWriteMemoryByAddress
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WriteMemoryByAddress"/> class.
    /// </summary>
    /// <param name="coordinator">The Application Layer Coordinator.</param>
    public WriteMemoryByAddress(ICoordinator coordinator) : base(coordinator, 0x3d, 0x7d)
    {
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress.RequestParams request,
        TimingParameters? timingParameters)
    {
        // The nullable timing is forwarded as-is, so passing null here gives the same call as the
        // overload without timing.
        base.Request(request, timingParameters);
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress.RequestParams request)
    {
        // An empty nullable timing value is passed, so no per-call timing is given.
        base.Request(request, default(TimingParameters?));
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress.RequestParams request,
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
        // Parsing of the reply is left to ConfirmParams, which receives the address info, the raw
        // buffer and the length cast to int.
        return new Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress.ConfirmParams(ai, messageData, (int)length);
    }
}
