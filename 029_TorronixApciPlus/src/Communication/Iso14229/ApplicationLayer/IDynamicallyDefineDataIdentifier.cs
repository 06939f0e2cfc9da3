using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The DynamicallyDefineDataIdentifier service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IDynamicallyDefineDataIdentifier : IServiceBase
    {
        void Request(DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams request, TimingParameters tp);
        void Request(DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams request);
        void Request(DynamicallyDefineDataIdentifier.BaseDynamicDidRequestParams request, Action beforeSendingRequest);
    }
}
