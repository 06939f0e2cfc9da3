using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A request to the target address waits behind requests of other clients: a refused access, which a service
    /// task waits out in line.
    /// </summary>
    public class CommunicationChannelNotFirstInLineException : CommunicationChannelAccessRefusedException
    {
        internal CommunicationChannelNotFirstInLineException(ushort ta, TAType taType, ClientAccessNotGrantedException innerException)
            : base(ta, taType, string.Format("Communication channel of TA 0x{0:X4} ({1}) is not first in line.", ta, taType), innerException)
        {
        }
    }
}
