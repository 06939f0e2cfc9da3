/*
 * Starts or stops session control for functionally addressed targets when a
 * DiagnosticSessionControl confirm arrives.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal class FunctionalSessionHandler : SessionHandlerBase
    {
        public FunctionalSessionHandler(ISessionRequestHandlerProvider requestHandlerProvider) :
            base(requestHandlerProvider)
        {
        }

        public void DiagnosticSessionControlConfirm(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer)
        {
            // Supported types come from the base list (extended and programming); a physically
            // addressed confirm of these types is ignored here, while any other session type stops
            // the running session control.
            if (sessionTypes.Contains(sessionType))
            {
                if (ai.TAType == TAType.Functional)
                {
                    Start(messageType, ai);
                }
            }
            else
            {
                Stop();
            }
        }
    }
}
