using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The RoutineControl service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRoutineControl : IServiceBase
    {
        void Request(RoutineControl.RequestParams request, TimingParameters tp);
        void Request(RoutineControl.RequestParams request);
        void Request(RoutineControl.RequestParams request, Action beforeSendingRequest);
        void Request(RoutineControl.RequestParams parameters, Action beforeSendingRequest, TimingParameters timing);
    }
}
