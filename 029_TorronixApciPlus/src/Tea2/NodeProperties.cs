/*
 * These are flags; AllCaptions equals MidCaption|PartCaptions, and HasFlag(NoCaptions) is always
 * true.
 */
using System;

namespace Torronix.ApciPlus.Tea2
{
    [System.Flags]
    public enum NodeProperties
    {
        NoCaptions = 0x00,
        MidCaption = 0x01,
        PartCaptions = 0x02,
        AllCaptions = 0x03,
        SubAssemblies = 0x04
    }
}
