using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems : IServiceBase
    {
        void Request(RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems.RequestParams request);

        void Request(RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems.RequestParams request, Action beforeSendingRequest);
    }
}
