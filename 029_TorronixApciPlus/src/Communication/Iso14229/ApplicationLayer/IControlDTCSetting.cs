using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ControlDTCSetting service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IControlDTCSetting : IServiceBase
    {
        void Request(ControlDTCSetting.RequestParams request, TimingParameters tp);
        void Request(ControlDTCSetting.RequestParams request);
        void Request(ControlDTCSetting.RequestParams request, Action beforeSendingRequest);
    }
}
