using System;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>Extensions for <see cref="Pcmd"/>.</summary>
    public static class PcmdExtensions
    {
        /// <summary>Convert the value to a byte.</summary>
        public static Byte ToByte(this Pcmd pad)
        {
            // Plain cast, so the byte is the enum's underlying value.
            return (Byte)pad;
        }

    }
}
