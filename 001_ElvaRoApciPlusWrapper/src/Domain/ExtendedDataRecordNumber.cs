/*
 * Gives byte-sized codes to extended data record numbers, grouped by high nibble: 0x1_ for
 * timestamps and engine hours, 0x2_ to 0x4_ for counters, and 0x9_ for Obd records.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum ExtendedDataRecordNumber
    {
        UtcTimestampDtcFirstFailed = 0x10,
        UtcTimestampDtcEveryTimeFailed = 0x11,
        EngineHoursDtcFirstFailed = 0x12,
        EngineHoursDtcEveryTimeFailed = 0x13,
        OccurrenceCounter = 0x20,
        FaultDetectionCounter = 0x30,
        HighestFaultDetectionCounter = 0x31,
        NumberOfOperationCyclesSinceLastValidatedTestFailed = 0x40,
        NumberOfValidatedTestOperationsCyclesSinceLastValidatedTestFailed = 0x41,
        NumberOfOperationCyclesSinceFirstValidatedTestFailed = 0x42,
        NumberOfValidatedTestPassedOperationCyclesSinceLastTestFailed = 0x43,
        NumberOperationCyclesWithTestFailed = 0x44,
        NumberOfConsecutiveOperationCyclesWithTestFailed = 0x45,
        NumberOfWarmUpCyclesSinceTheFaultWasLatestDetected = 0x46,
        // Obd
        ObdFailureSpecificB1Counter = 0x90,
        ObdOccurenceCount = 0x91,
        /// <summary>
        /// As 255, All still fits in a byte. No member is 0, so default(ExtendedDataRecordNumber)
        /// is an undefined value rather than a record.
        /// </summary>
        All = 0xFF,
    }
}
