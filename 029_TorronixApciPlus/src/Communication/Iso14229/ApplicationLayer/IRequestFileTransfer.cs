using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The RequestFileTransfer service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestFileTransfer : IServiceBase
    {
        void Request(RequestFileTransfer.RequestParams request);
        void Request(RequestFileTransfer.RequestParams request, Action beforeSendingRequest);
    }
}
