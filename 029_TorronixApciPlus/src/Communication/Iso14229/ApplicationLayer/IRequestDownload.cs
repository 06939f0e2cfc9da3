using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The RequestDownload service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestDownload : IServiceBase
    {
        void Request(RequestDownload.RequestParams request);
        void Request(RequestDownload.RequestParams request, Action beforeSendingRequest);
    }
}
