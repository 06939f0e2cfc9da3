using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal abstract class SessionHandlerBase : IDisposable
    {
        internal SessionControlDelayMonitoring SessionControlDelayMonitoring;
        protected SessionControl sessionControl = null;
        protected readonly ISessionRequestHandlerProvider requestHandlerProvider;
        protected readonly List<SessionType> sessionTypes = new List<SessionType>();

        protected SessionHandlerBase(ISessionRequestHandlerProvider requestHandlerProvider)
        {
            // Only these two session types start keep-alive handling; any other session type stops
            // it.
            sessionTypes.Add(SessionType.ExtendedDiagnosticSession);
            sessionTypes.Add(SessionType.ProgrammingSession);

            this.requestHandlerProvider = requestHandlerProvider;
        }

        public void Dispose()
        {
            Stop();
        }

        public void EcuResetConfirm(MessageType messageType, AI ai)
        {
            Stop();
        }

        /// <summary>
        /// Restarts S3 monitoring
        /// </summary>
        /// <remarks>
        /// If Tester Present is not sent in time, an exception is stored and S3 is not restarted
        /// to avoid repetative ninja TP exceptions.
        /// </remarks>
        protected void Restart()
        {
            // Nothing to restart when no session is running.
            if (sessionControl == null) 
                return;

            if (sessionControl.SessionControlDelayMonitoring != null &&
                sessionControl.SessionControlDelayMonitoring.TesterPresentNotSentInTime != null)
                return;

            sessionControl.RestartS3();
        }

        /// <summary>
        /// Begin SessionControlDelayMonitoring
        /// </summary>
        internal void BeginSessionControlDelayMonitoring()
        {
            SessionControlDelayMonitoring?.Begin();
        }

        /// <summary>
        /// Returns exception when Tester Present is not sent in time
        /// </summary>
        public Exception GetTesterPresentDelayException(Exception innerException) =>
            SessionControlDelayMonitoring?.GetException(innerException);

        protected void Start(MessageType messageType, AI ai)
        {
            // Stops any running session first so only one SessionControl exists per handler;
            // monitoring is replaced with fresh addressing and timestamps.
            Stop();

            SessionControlDelayMonitoring = new SessionControlDelayMonitoring(ai.TA, ai.TAType);

            sessionControl = new SessionControl(messageType, ai, requestHandlerProvider, SessionControlDelayMonitoring);
        }

        public void Stop()
        {
            if (sessionControl != null)
            {
                sessionControl.Dispose();
                sessionControl = null;
            }
        }

        /// <summary>
        /// Returns SessionControl (null if Stop() is called)
        /// </summary>
        internal SessionControl SessionControl => sessionControl;
    }
}
