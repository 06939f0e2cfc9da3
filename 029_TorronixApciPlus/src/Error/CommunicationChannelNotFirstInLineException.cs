using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A request to the target address waits behind requests of other clients.
    /// </summary>
    public class CommunicationChannelNotFirstInLineException : Exception
    {
        internal CommunicationChannelNotFirstInLineException(ushort ta, TAType taType, ClientAccessNotGrantedException innerException)
            : base(string.Format("Communication channel of TA 0x{0:X4} ({1}) is not first in line.", ta, taType), innerException)
        {
            TA = ta;
            TAType = taType;
        }

        public ushort TA { get; private set; }

        public TAType TAType { get; private set; }
    }
}
