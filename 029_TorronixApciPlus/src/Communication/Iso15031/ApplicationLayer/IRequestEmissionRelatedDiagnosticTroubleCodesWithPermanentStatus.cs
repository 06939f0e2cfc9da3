using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus : IServiceBase
    {
        void Request(RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus.RequestParams request);

        void Request(RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus.RequestParams request, Action beforeSendingRequest);
    }
}
