using System;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The ISO 14229 DTC status bits; also used as a status mask in ReadDTCInformation requests.
    /// </summary>
    [Flags]
    public enum DtcStatusByte : byte
    {
        None = 0x00,
        TestFailed = 0x01,
        TestFailedThisOperationCycle = 0x02,
        PendingDtc = 0x04,
        ConfirmedDtc = 0x08,
        TestNotCompletedSinceLastClear = 0x10,
        TestFailedSinceLastClear = 0x20,
        TestNotCompletedThisOperationCycle = 0x40,
        WarningIndicatorRequested = 0x80,
        All = 0xFF,
    }
}
