using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A node did not come back after a restart.
    /// </summary>
    public class EcuRestartException : Exception
    {
        internal EcuRestartException(ushort ta, long timeoutMs, Exception? innerException)
            : base(string.Format("Node 0x{0:X4} was not awake again within {1} ms after the restart.", ta, timeoutMs), innerException)
        {
            TA = ta;
            TimeoutMs = timeoutMs;
        }

        public ushort TA { get; private set; }

        public long TimeoutMs { get; private set; }
    }
}
