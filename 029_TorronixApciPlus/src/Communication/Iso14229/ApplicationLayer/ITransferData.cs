using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The TransferData service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface ITransferData : IServiceBase
    {
        void Request(TransferData.RequestParams request, TimingParameters tp);
        void Request(TransferData.RequestParams request);
        void Request(TransferData.RequestParams request, Action beforeSendingRequest);
    }
}
