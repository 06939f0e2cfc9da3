/*
 * Holds the longest wait allowed for a hard reset and for a key-off-on reset, both in the same
 * unit as the defaults. GetMaximumResetTime returns the key-off-on time only when the reset byte
 * equals the KeyOffOnReset subfunction. Every other reset byte gets the hard reset time.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class MaximumResetTimes
    {
        /// <summary>
        /// Uses the application layer's NRC 0x78 timeout as the key-off-on time, and the default
        /// hard reset time for hard resets.
        /// </summary>
        public MaximumResetTimes(IDiagnosticServices appLayer)
            : this(DefaultMaximumHardResetTime, appLayer.GetTiming().Nrc78Timeout)
        { }

        public const uint DefaultMaximumKeyOffOnResetTime = 42000;

        public const uint DefaultMaximumHardResetTime = 30000;

        public MaximumResetTimes()
            :this(DefaultMaximumHardResetTime, DefaultMaximumKeyOffOnResetTime) { }

        public MaximumResetTimes(uint maximumHardResetTime, uint maximumKeyOffOnResetTime)
        {
            MaximumHardResetTime = maximumHardResetTime;
            MaximumKeyOffOnResetTime = maximumKeyOffOnResetTime;
        }

        public MaximumResetTimes(MaximumResetTimes other) : this(other.MaximumHardResetTime, other.MaximumKeyOffOnResetTime)
        {
        }

        public uint MaximumKeyOffOnResetTime { get; set; }
        public uint MaximumHardResetTime { get; set; }

        /// <summary>
        /// With the default values, the KeyOffOnReset byte gives 42000 and any other byte gives
        /// 30000.
        /// </summary>
        internal uint GetMaximumResetTime(byte resetType)
        {
            return (byte)ECUResetSubfunction.KeyOffOnReset == resetType ? MaximumKeyOffOnResetTime : MaximumHardResetTime;
        }
    }
}
