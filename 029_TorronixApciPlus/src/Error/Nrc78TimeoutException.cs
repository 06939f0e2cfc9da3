/*
 * Raised when a service is aborted after exceeding the NRC78 timeout. Only the millisecond limit
 * reaches the message, while the AI and service identifier are kept in properties.
 */
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    public class Nrc78TimeoutException : Exception
    {
        internal Nrc78TimeoutException(AI ai, ServiceIdentifier si, uint timeoutMs)
            : base(CreateMessage(timeoutMs))
        {
            AI = ai;
            SI = si;
            TimeoutMs = timeoutMs;
        }

        private static string CreateMessage(uint timeoutMs)
        {
            // A limit of 5000 gives "Service aborted because NRC78 timeout of 5000 ms was
            // exceeded."
            return string.Format("Service aborted because NRC78 timeout of {0} ms was exceeded.", timeoutMs);
        }

        public AI AI { get; private set; }

        public ServiceIdentifier SI{ get; private set; }

        public uint TimeoutMs { get; private set; }
    }
}
