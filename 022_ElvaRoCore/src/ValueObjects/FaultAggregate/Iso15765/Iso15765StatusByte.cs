/*
 * ISO 15765 DTC status bits from 1 to 128, with the same values as DtcStatusByte but without None
 * or All.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    [Flags]
    public enum Iso15765StatusByte
    {
        TestFailed = 1,
        TestFailedThisOperationCycle = 2,
        PendingDtc = 4,
        ConfirmedDtc = 8,
        TestNotCompletedSinceLastClear = 16,
        TestFailedSinceLastClear = 32,
        TestNotCompletedThisOperationCycle = 64,
        WarningIndicatorRequested = 128,
    }
}
