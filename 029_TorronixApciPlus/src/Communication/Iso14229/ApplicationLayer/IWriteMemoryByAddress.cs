using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The WriteMemoryByAddress service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IWriteMemoryByAddress : IServiceBase
    {
        void Request(WriteMemoryByAddress.RequestParams request, TimingParameters? timingParameters);
        void Request(WriteMemoryByAddress.RequestParams request);
        void Request(WriteMemoryByAddress.RequestParams request, Action beforeSendingRequest);
    }
}
