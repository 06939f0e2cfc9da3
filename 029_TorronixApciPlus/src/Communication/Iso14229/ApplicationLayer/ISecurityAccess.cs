using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The SecurityAccess service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface ISecurityAccess : IServiceBase
    {
        void Request(SecurityAccess.RequestParams request, TimingParameters tp);
        void Request(SecurityAccess.RequestParams request);
        void Request(SecurityAccess.RequestParams request, Action beforeSendingRequest);
    }
}
