/*
 * Flag set of CAN frame formats, where BaseOrExtendedFormat is 0x01 | 0x02 = 0x03.
 */
using System;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    [Flags]
    public enum CanFrameFormat
    {
        None = 0x00,
        BaseFormat = 0x01,
        ExtendedFormat = 0x02,
        BaseOrExtendedFormat = 0x03,
    }
}
