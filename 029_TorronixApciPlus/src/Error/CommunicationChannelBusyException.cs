using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The communication channel to the target address is busy: a refused access, which a service task retries.
    /// </summary>
    public class CommunicationChannelBusyException : CommunicationChannelAccessRefusedException
    {
        internal CommunicationChannelBusyException(ushort ta, TAType taType)
            : base(ta, taType, "busy")
        {
        }
    }
}
