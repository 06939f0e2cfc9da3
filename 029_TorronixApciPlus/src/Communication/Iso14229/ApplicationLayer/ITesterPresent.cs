using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The TesterPresent service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface ITesterPresent : IServiceBase
    {
        void Request(TesterPresent.RequestParams parameters, TimingParameters tp);
        void Request(TesterPresent.RequestParams parameters);
        void Request(TesterPresent.RequestParams request, Action beforeSendingRequest);
        void Request(TesterPresent.RequestParams request, Action beforeSendingRequest, TimingParameters timingParameters);
    }
}
