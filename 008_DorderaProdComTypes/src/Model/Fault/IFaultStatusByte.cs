using System;

namespace Dordera.ProdCom.Types.Model.Fault
{
    /*
     * The format and meaning of the Status byte for J1939 faults are specific to the group
     * At the moment of writting the use of this byte is very very limitted.
     * As per version 3.90.0 the Status byte bytes that Flow uses are bits 1, 2 and 7.
     * Values for variables tied to those bits are consistent one way or another in multi-stack plans.
     *
     * - Byte 1, bit 1 -------------------------------------------> TestFailed: current DTC or last detected DTC failed
     * - Byte 2, bit 2 -------------------------------------------> TestFailedThisOperationCycle: DTC Flow (more details in TestFailed)
     * - Byte 7, bit 7 -------------------------------------------> WarningIndicatorRequested:  DTC lamps status
     *
     */
    public interface IFaultStatusByte : IEquatable<IFaultStatusByte>
    {
        /// <summary>
        /// The undecoded status byte; each flag below reads one of its bits.
        /// </summary>
        public byte RawValue { get; }
        /// <summary>
        /// Bit 0 of the raw byte in the ISO 14229 layout, with the remaining flags following in bit
        /// order up to WarningIndicatorRequested.
        /// </summary>
        public bool TestFailed { get; }
        public bool TestFailedThisOperationCycle { get; }
        public bool PendingDtc { get; }
        public bool ConfirmedDtc { get; }
        public bool TestNotCompletedSinceLastClear { get; }
        public bool TestFailedSinceLastClear { get; }
        public bool TestNotCompletedThisOperationCycle { get; }
        /// <summary>
        /// Drives lamp display; the highest flag of the status byte.
        /// </summary>
        public bool WarningIndicatorRequested { get; }
    }
}
