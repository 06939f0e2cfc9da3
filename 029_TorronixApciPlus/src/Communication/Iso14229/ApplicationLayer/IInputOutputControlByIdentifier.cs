using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The InputOutputControlByIdentifier service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IInputOutputControlByIdentifier : IServiceBase
    {
        void Request(InputOutputControlByIdentifier.RequestParams request);
        void Request(InputOutputControlByIdentifier.RequestParams request, Action? beforeSendingRequest);
    }
}
