using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ReadDTCInformation service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IReadDTCInformation : IServiceBase
    {
        void Request(ReadDTCInformation.RequestParams request, TimingParameters tp);
        void Request(ReadDTCInformation.RequestParams request);
        void Request(ReadDTCInformation.RequestParams request, Action beforeSendingRequest);
    }
}
