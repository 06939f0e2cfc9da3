using System;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ISO 14229 DTC severity bits (the upper three bits of the severity byte).
    /// </summary>
    [Flags]
    public enum DtcSeverity : byte
    {
        NoSeverityAvailable = 0x00,
        MaintenanceOnly = 0x20,
        CheckAtNextHalt = 0x40,
        CheckImediately = 0x80,
    }
}
