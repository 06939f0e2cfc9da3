using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The RequestPowertrainFreezeFrameData service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestPowertrainFreezeFrameData : IServiceBase
    {
        void Request(RequestPowertrainFreezeFrameData.RequestParams request);

        void Request(RequestPowertrainFreezeFrameData.RequestParams request, Action beforeSendingRequest);
    }
}
