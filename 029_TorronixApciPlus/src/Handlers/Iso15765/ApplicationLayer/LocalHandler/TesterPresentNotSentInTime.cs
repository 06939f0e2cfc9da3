using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Exception indicating that tester present was not sent within S3 client timeout (4000 ms)
    /// </summary>
    public class TesterPresentNotSentInTime : Exception
    {
        /// <summary>
        /// Holds the elapsed time and addressing of a late keep-alive; the message reads e.g.
        /// "Physical TesterPresent to 16 not sent in time (4500 ms)."
        /// </summary>
        internal TesterPresentNotSentInTime(uint durationMs, ushort ta, TAType taType, Exception inner) :
            base(CreateMessage(durationMs, ta, taType), inner)
        {
            DurationMs = durationMs;
            TA = ta;
            TAType = taType;
        }

        internal TesterPresentNotSentInTime(uint durationMs, ushort ta, TAType taType) :
            this(durationMs, ta, taType, null)
        {
        }

        /// <summary>
        /// Copies the stored duration and addressing of an earlier instance and attaches a new
        /// inner exception, so one missed deadline can be reported again with each later failure.
        /// </summary>
        internal TesterPresentNotSentInTime(TesterPresentNotSentInTime exception, Exception inner) :
            this(exception.DurationMs, exception.TA, exception.TAType, inner)
        {
        }

        private static string CreateMessage(uint durationMs, ushort ta, TAType taType) =>
            string.Format("{0} TesterPresent to {1} not sent in time ({2} ms).", taType, ta, durationMs);

        /// <summary>
        /// Die time in milliseconds without sending TesterPresent after startup of application
        /// This theoretically can be far more than S3Client (4000 ms) timeout
        /// </summary>
        public uint DurationMs { get; private set; }

        /// <summary>
        /// Target Address of Tester Present session (are not sent in time)
        /// </summary>
        public ushort TA { get; private set; }

        /// <summary>
        /// Tester Addressing Type of Tester Present session (not sent in time)
        /// </summary>
        public TAType TAType { get; private set; }
    }
}
