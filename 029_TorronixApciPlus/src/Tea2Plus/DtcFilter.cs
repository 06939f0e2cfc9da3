/*
 * Immutable fault filter holding one DTC. AllDtcs holds a Dtc built from 0xFFFFFF. Clone returns a
 * new struct with the same DTC.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus
{
    public struct DtcFilter : IFaultFilter, ICloneable
    {
        public static readonly Dtc AllDtcs = new Dtc(0xFFFFFF);

        public DtcFilter(Dtc dtc)
        {
            Dtc = dtc;
        }

        public Dtc Dtc { get; }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public DtcFilter Clone()
        {
            return new DtcFilter(Dtc);
        }
    }
}
