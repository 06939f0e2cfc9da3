/*
 * Sends routine-control service requests through the base service class and builds the positive
 * confirmation from the reply. The parsing itself is done in ConfirmParams. This class does not
 * override Indication, so sorting replies into positive, negative or failed is left to the base.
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
    /// Implementation of the RoutineControl user interface, using the service class
    /// </summary>
    internal class RoutineControl : ServiceBase<RoutineControl>, Communication.Iso14229.ApplicationLayer.IRoutineControl
    {
        /// <summary>
        /// Hands the identifier bytes 0x31 and 0x71 for this service to the base.
        /// </summary>
        public RoutineControl(ICoordinator coordinator)
            : base(coordinator, 0x31, 0x71)
        { }

        public void Request(Communication.Iso14229.ApplicationLayer.RoutineControl.RequestParams request, TimingParameters tp)
        {
            base.Request(request, tp);
        }

        public void Request(Communication.Iso14229.ApplicationLayer.RoutineControl.RequestParams request)
        {
            base.Request(request);
        }

        public void Request(Communication.Iso14229.ApplicationLayer.RoutineControl.RequestParams request, Action beforeSendingRequest)
        {
            base.Request(request, null, beforeSendingRequest);
        }

        /// <summary>
        /// Takes the callback before the timing but forwards them as timing then callback. It is
        /// the same base call as the overload above, with real timing in place of null.
        /// </summary>
        public void Request(Communication.Iso14229.ApplicationLayer.RoutineControl.RequestParams parameters, Action beforeSendingRequest, TimingParameters timing)
        {
            base.Request((BaseRequestParams)parameters, timing, beforeSendingRequest);
        }

        /// <summary>
        /// Passes the whole reply buffer and its length to ConfirmParams, so that constructor sees
        /// the leading identifier byte as well.
        /// </summary>
        internal override BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            return new Communication.Iso14229.ApplicationLayer.RoutineControl.ConfirmParams(ai, messageData, (int)length);
        }
    }
}
