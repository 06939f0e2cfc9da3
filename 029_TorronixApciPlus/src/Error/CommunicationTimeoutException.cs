using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// No response came within the timeout of a service.
    /// </summary>
    public class CommunicationTimeoutException : Exception
    {
        /// <summary>
        /// The sdu argument is stored in AI; innerException may be null, so a timeout can be raised
        /// without a cause.
        /// </summary>
        internal CommunicationTimeoutException(AI sdu, ServiceIdentifier si, TimeoutType timeoutType, Exception? innerException)
            : base(string.Format("Communication timeout ({0}) on service {1} to {2}.", timeoutType, si, sdu), innerException)
        {
            AI = sdu;
            SI = si;
            TimeoutType = timeoutType;
        }

        public AI AI { get; private set; }

        public ServiceIdentifier SI { get; private set; }

        public TimeoutType TimeoutType { get; private set; }
    }
}
