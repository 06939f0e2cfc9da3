using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    internal class SessionControlDelayMonitoring
    {
        /// <summary>
        /// Timeout interval ceiling (ms) for S3 (4000 ms)
        /// </summary>
        /// <remarks>
        /// Some leeway due to rounding and system load.
        /// </remarks>
        private const int S3TimeoutIntervalCeiling = 4000 + 200;

        #region Public Properties
        internal DateTime LastRequestConfirmTime;
        internal DateTime PreviousRequestConfirmTime;
        internal TesterPresentNotSentInTime TesterPresentNotSentInTime;
        internal ushort TA { get; set; }
        internal TAType TAType { get; set; }
        #endregion

        #region Methods
        internal SessionControlDelayMonitoring(ushort ta, TAType taType)
        {
            TA = ta;
            TAType = taType;
        }

        /// <summary>
        /// For provided innerException, returns corresponding exception if we have missed to send
        /// tester present in time.
        /// </summary>
        /// <returns>
        /// An exception if TesterPresent has not been sent in time. <c>null</c> if TesterPresent has been sent in time.
        /// </returns>
        internal Exception GetException(Exception innerException)
        {
            // Once a miss is recorded it is reported on every call, wrapped with the current inner
            // exception, until Begin clears it.
            if (TesterPresentNotSentInTime != null)
                return new TesterPresentNotSentInTime(TesterPresentNotSentInTime, innerException);

            // Measured from the last recorded request; if neither Begin nor ClockNewRequest has
            // run, that time is DateTime's default and any call yields an exception.
            TimeSpan elapsed = DateTime.Now - LastRequestConfirmTime;
            if (elapsed.TotalMilliseconds <= S3TimeoutIntervalCeiling) 
                return null;

            TesterPresentNotSentInTime = new TesterPresentNotSentInTime(
                (uint)elapsed.TotalMilliseconds,
                TA,
                TAType,
                innerException);

            return TesterPresentNotSentInTime;
        }

        /// <summary>
        /// Register new timestamps
        /// </summary>
        internal void ClockNewRequest()
        {
            // Only functional monitoring records a miss here, and only the first one; physical
            // misses are detected in GetException.
            PreviousRequestConfirmTime = LastRequestConfirmTime;
            LastRequestConfirmTime = DateTime.Now;
            TimeSpan elapsed = LastRequestConfirmTime - PreviousRequestConfirmTime;

            if (TAType == TAType.Functional)
            {
                if (elapsed.TotalMilliseconds > S3TimeoutIntervalCeiling && TesterPresentNotSentInTime == null)
                {
                    TesterPresentNotSentInTime = new TesterPresentNotSentInTime(
                        (uint)elapsed.TotalMilliseconds,
                        TA,
                        TAType);
                }
            }
        }

        /// <summary>
        /// Restart stop watches
        /// </summary>
        internal void Begin()
        {
            // Both timestamps set to now so the next measured interval starts from this point, and
            // any stored miss is discarded.
            LastRequestConfirmTime = DateTime.Now;
            PreviousRequestConfirmTime = DateTime.Now;
            TesterPresentNotSentInTime = null;
        }
        #endregion
    }
}
