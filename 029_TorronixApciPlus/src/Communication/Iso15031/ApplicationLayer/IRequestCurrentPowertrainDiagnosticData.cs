using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The RequestCurrentPowertrainDiagnosticData service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestCurrentPowertrainDiagnosticData : IServiceBase
    {
        void Request(RequestCurrentPowertrainDiagnosticData.RequestParams request);

        void Request(RequestCurrentPowertrainDiagnosticData.RequestParams request, Action beforeSendingRequest);
    }
}
