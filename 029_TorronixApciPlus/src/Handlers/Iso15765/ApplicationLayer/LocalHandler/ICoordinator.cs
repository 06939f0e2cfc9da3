/*
 * Coordinates ISO 15765 request handlers for a diagnostic application layer. It hands out a
 * RequestHandler per request and holds the default timing and the switches for automatic
 * tester-present and flow control. It also receives session-control and reset confirmations, and
 * exposes the shared network-layer access of INetworkLayerProvider.
 */
using System;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    interface ICoordinator : IDisposable, INetworkLayerProvider
    {
        RequestHandler GetRequestHandler(MessageRequest request, IReceiver receiver, bool blockNewRequests);

        /// <summary>
        /// Handles the same request, but reports a failure through the out exception.
        /// </summary>
        RequestHandler GetRequestHandler(MessageRequest request, IReceiver receiver, out Exception exception, bool blockNewRequests);
        
        TimingParameters DefaultTiming { get; set; }

        bool AutomaticallyHandleTesterPresent { get; set; }

        bool AutomaticFlowControl { get; set; }

        /// <summary>
        /// This is a ushort, so the limit ranges from 0 to 65535.
        /// </summary>
        ushort SimultaneousPhysicalRequestsMax { get; set; }

        void CloseAllSessionHandlers();

        void ClosePhysicalSessionHandler(SessionTarget target);

        void DiagnosticSessionControlConfirm(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer);

        void DiagnosticSessionControlIndicationFromPhysicalRequest(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer);

        void EcuResetConfirm(MessageType messageType, AI ai);

        IDiagnosticServices AppLayer { get; }
    }
}
