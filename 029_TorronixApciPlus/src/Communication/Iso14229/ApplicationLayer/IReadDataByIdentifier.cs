using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ReadDataByIdentifier service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IReadDataByIdentifier : IServiceBase
    {
        void Request(ReadDataByIdentifier.RequestParams request);
        void Request(ReadDataByIdentifier.RequestParams request, TimingParameters? timingParameters);
        void Request(ReadDataByIdentifier.RequestParams request, Action? beforeSendingRequest);
        void Request(ReadDataByIdentifier.RequestParams request, TimingParameters? tp, Action? beforeSendingRequest);
    }
}
