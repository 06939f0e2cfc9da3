using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ECUReset service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IEcuReset : IServiceBase
    {
        void Request(ECUReset.RequestParams request, Action beforeSendingRequest, TimingParameters tp);
        void Request(ECUReset.RequestParams request);
        void Request(ECUReset.RequestParams request, Action beforeSendingRequest);
    }
}
