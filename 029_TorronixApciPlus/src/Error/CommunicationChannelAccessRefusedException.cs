using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A request could not get the communication channel to its target address.
    /// </summary>
    public class CommunicationChannelAccessRefusedException : Exception
    {
        internal CommunicationChannelAccessRefusedException(ushort ta, TAType taType, string reason)
            : base(string.Format("Access to communication channel of TA 0x{0:X4} ({1}) refused: {2}", ta, taType, reason))
        {
            TA = ta;
            TAType = taType;
        }

        /// <summary>
        /// A refusal that gives its own message.
        /// </summary>
        internal CommunicationChannelAccessRefusedException(ushort ta, TAType taType, string message, Exception innerException)
            : base(message, innerException)
        {
            TA = ta;
            TAType = taType;
        }

        public ushort TA { get; private set; }

        public TAType TAType { get; private set; }
    }

    /// <summary>
    /// Access to the communication channel was refused for longer than the retry timeout.
    /// </summary>
    public class CommunicationChannelAccessTimeoutException : Exception
    {
        internal CommunicationChannelAccessTimeoutException(uint timeoutMs, CommunicationChannelAccessRefusedException innerException)
            : base(string.Format("Access to communication channel was refused for more than {0} ms.", timeoutMs), innerException)
        {
            TimeoutMs = timeoutMs;
        }

        public uint TimeoutMs { get; private set; }
    }
}
