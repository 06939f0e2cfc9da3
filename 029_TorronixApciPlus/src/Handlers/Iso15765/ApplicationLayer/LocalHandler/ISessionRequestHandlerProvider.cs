/*
 * Hands out and takes back session request handlers, supplies timing for each address, and is told
 * when a target leaves an extended session.
 */
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    interface ISessionRequestHandlerProvider
    {
        RequestHandler ReserveSessionRequestHandler(MessageRequest request, IReceiver receiver);

        /// <summary>
        /// Give back each handler obtained from ReserveSessionRequestHandler.
        /// </summary>
        void FreeSessionRequestHandler(RequestHandler handler);

        TimingParameters GetTiming(AI ai);

        void LeavingExtendedSession(SessionTarget target);
    }
}
