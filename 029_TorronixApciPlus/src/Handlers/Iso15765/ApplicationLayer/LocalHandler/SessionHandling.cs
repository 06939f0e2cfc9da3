/*
 * Routes session-control events to one functional handler and to physical handlers kept per
 * address, creating a physical handler the first time a physical confirm or session-control
 * indication names its address. Functional session-control and ECU reset confirms reach every
 * physical handler, physical ones reach only the matching handler, and for reset confirms, request
 * confirms and indications an unknown address is simply dropped. Handlers stay in the map after
 * they stop, until Dispose clears it.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal class SessionHandling : IDisposable
    {
        private readonly ISessionRequestHandlerProvider requestHandlerProvider;
        /// <summary>
        /// Looked up by target address for confirms and by source address for indications, so one
        /// handler serves a target when the received message comes from the address that was
        /// requested.
        /// </summary>
        private readonly IDictionary<ushort, PhysicalSessionHandler> physicalByTa = new Dictionary<ushort, PhysicalSessionHandler>();


        public SessionHandling(ISessionRequestHandlerProvider requestHandlerProvider)
        {
            this.requestHandlerProvider = requestHandlerProvider;
            Functional = new FunctionalSessionHandler(requestHandlerProvider);
        }

        public void Dispose()
        {
            // Stops the functional handler and each physical one before clearing the map.
            Functional.Dispose();
            foreach (PhysicalSessionHandler sessionHandler in physicalByTa.Values)
            {
                sessionHandler.Dispose();
            }
            physicalByTa.Clear();
        }

        /// <summary>
        /// Returns SessionControl instance for a given target
        /// </summary>
        internal SessionControl GetActiveSessionHandling(AI ai) =>
            ai.TAType == TAType.Functional ?
                Functional.SessionControl :
            GetPhysical(ai.TA)?.SessionControl;

        /// <summary>
        /// Returns exception (confirm is Negative/Timeout) if Tester Present is not sent in time
        /// </summary>
        /// <returns>Exception if Tester Present is not sent in time. <c>null</c> otherwise</returns>
        internal Exception GetActiveTesterPresentDelayException(AI ai, Exception innerException) =>
            ai.TAType == TAType.Functional ?
                Functional.GetTesterPresentDelayException(innerException) :
            GetPhysical(ai.TA)?.GetTesterPresentDelayException(innerException);

        public void DiagnosticSessionControlConfirm(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer)
        {
            if (ai.TAType == TAType.Functional)
            {
                Functional.DiagnosticSessionControlConfirm(messageType, ai, sessionType, suppressPositiveAnswer);

                // A functional switch to the extended session stops every physical handler; any
                // other type is forwarded. Example: a functional programming confirm reaches each
                // physical handler, which ignores it because the addressing is functional, while a
                // functional default-session confirm makes each physical handler stop.
                if (sessionType == SessionType.ExtendedDiagnosticSession)
                {
                    foreach (PhysicalSessionHandler s in physicalByTa.Values)
                    {
                        s.Stop();
                    }
                }
                else
                {
                    foreach (PhysicalSessionHandler s in physicalByTa.Values)
                    {
                        s.DiagnosticSessionControlConfirm(messageType, ai, sessionType, suppressPositiveAnswer);
                    }
                }
            }
            else
            {
                PhysicalSessionHandler session = GetOrCreatePhysical(ai.TA);
                // Resets the timestamps of monitoring created by an earlier Start, if any, before
                // the confirm may start a new session control.
                session.BeginSessionControlDelayMonitoring();
                session.DiagnosticSessionControlConfirm(messageType, ai, sessionType, suppressPositiveAnswer);
            }
        }

        /// <summary>
        /// Creates session handling for physical target if not already present
        /// </summary>
        public void DiagnosticSessionControlIndicationFromPhysicalRequest(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer)
        {
            // Looked up by SA, since the sender of the received message is the target.
            PhysicalSessionHandler session = GetOrCreatePhysical(ai.SA);
            if (session != null)
            {
                session.BeginSessionControlDelayMonitoring();
                session.DiagnosticSessionControlIndication(messageType, ai, sessionType, suppressPositiveAnswer);
            }
        }

        public void EcuResetConfirm(MessageType messageType, AI ai)
        {
            if (ai.TAType == TAType.Functional)
            {
                Functional.EcuResetConfirm(messageType, ai);

                // A functional ECU reset stops the functional handler and every physical handler;
                // a physical one stops only the matching handler, if present.
                foreach (PhysicalSessionHandler s in physicalByTa.Values)
                {
                    s.EcuResetConfirm(messageType, ai);
                }
            }
            else
                GetPhysical(ai.TA)?.EcuResetConfirm(messageType, ai);
        }

        public void RequestConfirm(MessageType messageType, AI ai, Result result)
        {
            // Only successful request confirms restart S3; any other result is ignored.
            if (result != Result.Ok)
                return;

            // An address with no physical handler makes this a no-op.
            GetPhysical(ai.TA)?.RequestConfirm(messageType, ai);
        }

        public void Indication(MessageType messageType, AI ai, Result result)
        {
            GetPhysical(ai.SA)?.Indication(messageType, ai, result);
        }

        /// <summary>
        /// FunctionalSessionHandler instance
        /// </summary>
        internal FunctionalSessionHandler Functional { get; }
        
        /// <summary>
        /// Returns PhysicalSessionHandler instance for a given target
        /// </summary>
        internal PhysicalSessionHandler GetPhysical(ushort ta)
        {
            return physicalByTa.TryGetValue(ta, out PhysicalSessionHandler session) ? session : null;
        }

        /// <summary>
        /// Returns PhysicalSessionHandler instance for a given target creating session handling if not already present
        /// </summary>
        internal PhysicalSessionHandler GetOrCreatePhysical(ushort ta)
        {
            PhysicalSessionHandler session = GetPhysical(ta);
            if (session == null)
            {
                // New handlers start idle; session control begins only when a later confirm or
                // indication calls Start.
                session = new PhysicalSessionHandler(requestHandlerProvider);
                physicalByTa.Add(ta, session);
            }

            return session;
        }

        /// <summary>
        /// Returns how many session handler (ie unique TAs) currently have active session handling
        /// </summary>
        internal int NumberOfActivePhysicalSessionHandlers
        {
            get
            {
                // Counts handlers with running session control, which can be fewer than the map
                // size: with three stored handlers of which one was stopped, the result is 2.
                int activeCount = 0;
                foreach (PhysicalSessionHandler session in physicalByTa.Values)
                {
                    if (session.SessionControl != null)
                        activeCount++;
                }

                return activeCount;
            }
        }
    }
}
