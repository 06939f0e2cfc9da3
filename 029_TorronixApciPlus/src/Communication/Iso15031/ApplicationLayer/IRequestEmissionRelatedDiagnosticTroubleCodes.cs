using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The RequestEmissionRelatedDiagnosticTroubleCodes service: sends its request; the answer comes through the Confirm event.
    /// </summary>
    public interface IRequestEmissionRelatedDiagnosticTroubleCodes : IServiceBase
    {
        void Request(RequestEmissionRelatedDiagnosticTroubleCodes.RequestParams request);

        void Request(RequestEmissionRelatedDiagnosticTroubleCodes.RequestParams request, Action beforeSendingRequest);
    }
}
