/*
 * Wraps an internal freeze-frame snapshot read-only, exposing its Windows file-time stamp as a UTC
 * DateTime plus raw temperature and WLAN signal bytes.
 */
using System;

namespace Torronix.ApciPlus.Uwa0020
{
    public class FreezeData
    {
        private readonly FreezeFrame freezeFrame;

        internal FreezeData(FreezeFrame freezeFrame)
        {
            this.freezeFrame = freezeFrame;
        }

        public DateTime Time => DateTime.FromFileTimeUtc(freezeFrame.time.time);
        public byte Temperature => freezeFrame.temp;
        public byte WlanSignalStrength => freezeFrame.wlanSignalStr;
    }
}
