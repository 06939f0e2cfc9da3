/*
 * Client-side handler for the UDS ReadMemoryByAddress service, registered with ServiceBase under
 * request identifier 0x23 and positive-response identifier 0x63 (the request identifier plus
 * 0x40). Every Request overload forwards to the base class. The HandlePositiveIndication override
 * builds a ConfirmParams directly from the received bytes and their length.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadMemoryByAddress;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;
using ConfirmParams = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadMemoryByAddress.ConfirmParams;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class ReadMemoryByAddress : ServiceBase<ReadMemoryByAddress>, IReadMemoryByAddress
{
    public ReadMemoryByAddress(ICoordinator coordinator)
        : base(coordinator, 0x23, 0x63) { }

    public void Request(RequestParams request, TimingParameters tp) { base.Request(request, tp); }
    public void Request(RequestParams request) { base.Request(request); }
    /// <summary>
    /// An overload that lacks the timing or callback argument passes null for it, so the calls all
    /// end in the three-argument base Request.
    /// </summary>
    public void Request(RequestParams request, TimingParameters? timingParameters) => Request(request, timingParameters, null);
    public void Request(RequestParams request, Action beforeSendingRequest) => Request(request, null, beforeSendingRequest);
    public void Request(RequestParams request, TimingParameters? tp, Action beforeSendingRequest) => base.Request(request, tp, beforeSendingRequest);

    internal override BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length,
        Result result, uint timestamp)
    {
        // The buffer is passed untrimmed together with the received length, cast from uint to int.
        return new ConfirmParams(ai, messageData, (int)length);
    }
}
