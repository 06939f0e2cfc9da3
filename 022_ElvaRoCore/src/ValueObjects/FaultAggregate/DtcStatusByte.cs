/*
 * Bit flags of a DTC status byte, with one bit per member from 1 to 128, so any combination fits
 * in the low eight bits of the int.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    [Flags]
    public enum DtcStatusByte : int
    {
        None = 0,

        TestFailed = 1,

        TestFailedThisOperationCycle = 2,

        PendingDtc = 4,

        ConfirmedDtc = 8,

        TestNotCompletedSinceLastClear = 16,

        TestFailedSinceLastClear = 32,

        TestNotCompletedThisOperationCycle = 64,

        WarningIndicatorRequested = 128,

        /// <summary>
        /// All ORs the eight bits together, giving 255 (0xFF), while None (0) means no bit is set.
        /// </summary>
        All = TestFailed
              | TestFailedThisOperationCycle
              | PendingDtc
              | ConfirmedDtc
              | TestNotCompletedSinceLastClear
              | TestFailedSinceLastClear
              | TestNotCompletedThisOperationCycle
              | WarningIndicatorRequested,
    }
}
