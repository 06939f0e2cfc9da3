using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The communication channel to the target address is busy.
    /// </summary>
    public class CommunicationChannelBusyException : Exception
    {
        internal CommunicationChannelBusyException(ushort ta, TAType taType)
            : base(string.Format("Communication channel of TA 0x{0:X4} ({1}) is busy.", ta, taType))
        {
            TA = ta;
            TAType = taType;
        }

        public ushort TA { get; private set; }

        public TAType TAType { get; private set; }
    }
}
