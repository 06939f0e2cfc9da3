/*
 * Sends UDS InputOutputControlByIdentifier requests (service 0x2F, positive response 0x6F) through
 * the shared ServiceBase request path, and turns each positive response into a ConfirmParams built
 * from the address information and the raw response bytes.
 */
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

class InputOutputControlByIdentifier : ServiceBase<InputOutputControlByIdentifier>, IInputOutputControlByIdentifier
{
    public InputOutputControlByIdentifier(ICoordinator coordinator) : base(coordinator, 0x2F, 0x6F)
    {
    }

    /// <summary>
    /// Delegates to the base request path with null as its second argument and no pre-send
    /// callback.
    /// </summary>
    public void Request(Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier.RequestParams request)
    {
        base.Request(request, null);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier.RequestParams request, Action? beforeSendingRequest)
    {
        base.Request(request, null, beforeSendingRequest);
    }

    /// <summary>
    /// Only ai, messageData and length feed the confirm; messageType, result and timestamp are not
    /// used here.
    /// </summary>
    internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length,
        Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        return new Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier.ConfirmParams(ai, messageData, length);
    }
}
