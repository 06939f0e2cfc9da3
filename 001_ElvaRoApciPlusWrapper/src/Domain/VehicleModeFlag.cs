/*
 * Vehicle modes as single-bit flags, so one value can combine several, for example Running |
 * Cranking = 0x22.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// SAE J1939-1.
    /// </summary>
    [Flags]
    public enum VehicleModeFlag
    {
        Living = 0x1, // Table 6

        Running = 0x2,

        PreRunning = 0x4,

        Accessory = 0x8,

        Parking = 0x10,

        Cranking = 0x20,
    }
}
