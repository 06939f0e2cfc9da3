using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The LinkControl service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface ILinkControl : IServiceBase
    {
        void Request(LinkControl.RequestParams request);
        void Request(LinkControl.RequestParams request, Action? beforeSendingRequest);
    }
}
