/*
 * Sends security-access service requests through the base service class. A positive reply is
 * turned into a SecurityAccess ConfirmParams built from the raw reply. All other reply handling is
 * left to the base.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Implementation of the SecurityAccess user interface, using the service class
    /// </summary>
    internal class SecurityAccess : ServiceBase<SecurityAccess>, Communication.Iso14229.ApplicationLayer.ISecurityAccess
    {
        /// <summary>
        /// Hands the identifier bytes 0x27 and 0x67 for this service to the base.
        /// </summary>
        public SecurityAccess(ICoordinator coordinator)
            : base(coordinator, 0x27, 0x67)
        { }

        public void Request(Communication.Iso14229.ApplicationLayer.SecurityAccess.RequestParams request, TimingParameters tp)
        {
            base.Request(request, tp);
        }

        public void Request(Communication.Iso14229.ApplicationLayer.SecurityAccess.RequestParams request)
        {
            base.Request(request);
        }

        /// <summary>
        /// Passes null for the timing, as the matching overloads of the other services do.
        /// </summary>
        public void Request(Communication.Iso14229.ApplicationLayer.SecurityAccess.RequestParams request, Action beforeSendingRequest)
        {
            base.Request(request, null, beforeSendingRequest);
        }

        /// <summary>
        /// Hands over the full buffer and length unchanged. How the reply is decoded is decided by
        /// ConfirmParams.
        /// </summary>
        internal override BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            return new Communication.Iso14229.ApplicationLayer.SecurityAccess.ConfirmParams(ai, messageData, (int)length);
        }
    }
}
