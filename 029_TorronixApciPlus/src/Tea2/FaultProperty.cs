/*
 * These are combinable flags; WantTimes|RegularFaultCodes is 0x05, and zero has no name.
 */
using System;

namespace Torronix.ApciPlus.Tea2
{
    [System.Flags]
    public enum FaultProperty
    {
        WantTimes = 0x01,
        TranslatedTexts = 0x02,
        RegularFaultCodes = 0x04,
        ExtendedFaultCodes =0x08        
    }
}
