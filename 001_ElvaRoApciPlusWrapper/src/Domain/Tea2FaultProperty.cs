/*
 * Flags selecting fault data to request; they combine, e.g. WantTimes | TranslatedTexts = 0x03.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    [Flags]
    public enum Tea2FaultProperty
    {
        WantTimes = 0x01,
        TranslatedTexts = 0x02,
        RegularFaultCodes = 0x04,
        ExtendedFaultCodes = 0x08,
    }
}
