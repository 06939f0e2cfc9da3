/*
 * Connects the dynamic data identifier definition service to the shared service base. Three
 * Request overloads, each taking the common BaseDynamicDidRequestParams, forward to the base
 * request path with or without timing and a pre-send callback.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;


internal class DynamicallyDefineDataIdentifier(ICoordinator coordinator) : ServiceBase<DynamicallyDefineDataIdentifier>(coordinator, 0x2C, 0x6C), IDynamicallyDefineDataIdentifier
{
    public new void Request(Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams request, TimingParameters tp)
    {
        base.Request(request, tp);
    }

    public new void Request(Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams request)
    {
        base.Request(request);
    }

    public new void Request(Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams request, Action beforeSendingRequest)
    {
        // Timing is left null, and the callback is passed by name so it lands in the base's
        // callback parameter.
        base.Request(request, timingParameters: null, beforeSendingRequest);
    }


    internal override BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        // The whole reply buffer and its declared length are handed to the confirm constructor,
        // which does all of the parsing for this service.
        return new Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier.ConfirmParams(ai, messageData, (int)length);
    }
}
