using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The WriteDataByIdentifier service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IWriteDataByIdentifier : IServiceBase
    {
        void Request(WriteDataByIdentifier.RequestParams request, TimingParameters tp);
        void Request(WriteDataByIdentifier.RequestParams request);
        void Request(WriteDataByIdentifier.RequestParams request, Action beforeSendingRequest);
    }
}
