using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The ClearResetEmissionRelatedDiagnosticInformation service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IClearResetEmissionRelatedDiagnosticInformation : IServiceBase
    {
        void Request(ClearResetEmissionRelatedDiagnosticInformation.RequestParams request);

        void Request(ClearResetEmissionRelatedDiagnosticInformation.RequestParams request, Action beforeSendingRequest);
    }
}
