using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The CommunicationControl service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface ICommunicationControl : IServiceBase
    {
        void Request(CommunicationControl.RequestParams request, TimingParameters tp);
        void Request(CommunicationControl.RequestParams request);
        void Request(CommunicationControl.RequestParams request, Action beforeSendingRequest);
    }
}
