/*
 * Tracks session control for one physically addressed target, starting it from a
 * DiagnosticSessionControl confirm when no response is expected, or else from the later positive
 * response, and restarting the S3 timer on each request confirm and received message.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal class PhysicalSessionHandler : SessionHandlerBase
    {
        /// <summary>
        /// Set when a physical confirm for a supported session type expects a response; the next
        /// indication decides whether session control starts and always clears this flag.
        /// </summary>
        private bool PhysicalDSCExtPending = false;

        public PhysicalSessionHandler(ISessionRequestHandlerProvider requestHandlerProvider)
            : base(requestHandlerProvider)
        {
        }

        #region ISessionHandlingEvents Members

        public void DiagnosticSessionControlConfirm(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer)
        {
            if (sessionTypes.Contains(sessionType))
            {
                if (ai.TAType == TAType.Physical)
                {
                    if (suppressPositiveAnswer)
                    {
                        Start(messageType, ai);
                    }
                    else
                    {
                        PhysicalDSCExtPending = true;
                    }
                }
                else
                {
                    // Do nothing (wait for individual Confirm)
                }
            }
            else
            {
                Stop();
            }
        }


        /// <summary>
        /// Handling for DiagnosticSessionControl.Indication triggered by Indication (ie received request)
        /// </summary>
        public void DiagnosticSessionControlIndication(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer)
        {
            if (sessionTypes.Contains(sessionType))
            {
                if (!suppressPositiveAnswer && PhysicalDSCExtPending)
                {
                    // Starts with the swapped addressing of the received message, and only if a
                    // response was being awaited.
                    Start(messageType, ai.Swap());
                }
            }
            else
            {
                Stop();
            }

            PhysicalDSCExtPending = false;
        }

        public void RequestConfirm(MessageType messageType, AI ai)
        {
            // Restart does nothing when no session control is running or when a missed tester
            // present has already been recorded.
            Restart();
        }

        public void Indication(MessageType messageType, AI ai, Result result)
        {
            Restart();
        }

        #endregion

    }
}
