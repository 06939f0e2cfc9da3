/*
 * Connects the control-DTC-setting service to the shared service base. The three Request overloads
 * pass their arguments straight to the base request path. A positive reply becomes a confirm
 * object parsed from the raw message bytes and their declared length.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;


internal class ControlDTCSetting(ICoordinator coordinator) : ServiceBase<ControlDTCSetting>(coordinator, 0x85, 0xC5), IControlDTCSetting
{
    internal override BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        return new Communication.Iso14229.ApplicationLayer.ControlDTCSetting.ConfirmParams(ai, messageData, (int)length);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ControlDTCSetting.RequestParams request, TimingParameters tp)
    {
        base.Request(request, tp);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ControlDTCSetting.RequestParams request)
    {
        base.Request(request);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ControlDTCSetting.RequestParams request, Action beforeSendingRequest)
    {
        // Timing is left null here, and the callback is passed by named argument so it reaches the
        // base's callback parameter instead of its timing parameter.
        base.Request(request, timingParameters: null, beforeSendingRequest);
    }
}
