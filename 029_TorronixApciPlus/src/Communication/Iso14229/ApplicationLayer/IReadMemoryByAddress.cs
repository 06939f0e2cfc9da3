using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ReadMemoryByAddress service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IReadMemoryByAddress : IServiceBase
    {
        void Request(ReadMemoryByAddress.RequestParams request, TimingParameters tp);
        void Request(ReadMemoryByAddress.RequestParams request);
        /// <summary>
        /// This can sit beside the TimingParameters overload only because TimingParameters is a
        /// value type, so ? means Nullable&lt;TimingParameters&gt;.
        /// </summary>
        void Request(ReadMemoryByAddress.RequestParams request, TimingParameters? timingParameters);
        void Request(ReadMemoryByAddress.RequestParams request, Action beforeSendingRequest);
        void Request(ReadMemoryByAddress.RequestParams request, TimingParameters? tp, Action beforeSendingRequest);
    }
}
