/*
 * Immutable fault filter carrying a DTC status byte mask. Like the other fault filter structs, its
 * Clone builds a new value from the single stored field.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus
{
    public struct DtcStatusByteMaskFilter : IFaultFilter, ICloneable
    {
        public DtcStatusByteMaskFilter(DtcStatusByte dtcStatusMask)
        {
            DtcStatusByteMask = dtcStatusMask;
        }

        public DtcStatusByte DtcStatusByteMask { get; }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public DtcStatusByteMaskFilter Clone()
        {
            return new DtcStatusByteMaskFilter(DtcStatusByteMask);
        }
    }
}
