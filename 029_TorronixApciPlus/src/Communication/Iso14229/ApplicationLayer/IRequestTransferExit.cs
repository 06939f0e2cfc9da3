using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The RequestTransferExit service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestTransferExit : IServiceBase
    {
        void Request(RequestTransferExit.RequestParams request, TimingParameters tp);
        void Request(RequestTransferExit.RequestParams request);
        void Request(RequestTransferExit.RequestParams request, Action beforeSendingRequest);
    }
}
