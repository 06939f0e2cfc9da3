using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ClearDiagnosticInformation service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IClearDiagnosticInformation : IServiceBase
    {
        void Request(ClearDiagnosticInformation.RequestParams param, TimingParameters timingParameters);
        void Request(ClearDiagnosticInformation.RequestParams param);
        void Request(ClearDiagnosticInformation.RequestParams request, Action beforeSendingRequest);
    }
}
