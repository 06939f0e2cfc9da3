namespace Torronix.ApciPlus.Tea2Plus.Entities;

public enum ExtendedDataRecordNumber
{
    /// <summary>
    /// Extended data record numbers, grouped by range: 0x1x timestamps, 0x2x to 0x4x counters, 0x9x
    /// OBD.
    /// </summary>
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
    // Manufacturer-specific records (range 0x01-0x8F) that are read past and dropped; the numbers
    // are not given anywhere in the parts and are placed after the standard counters.
    PendingClear = 0x50,
    AgingCounter = 0x51,
    AgingCyclesToHeal = 0x52,
    ObdFailureSpecificB1Counter = 0x90,
    ObdIUMPR = 0x91,
    ObdTestResults = 0x92,
    ObdMonitorActivityNumerator = 0x93,
    /// <summary>
    /// Marks a request for every record only; never send it as a record number.
    /// </summary>
    All = 0xFF // Shall not be used in implementation, only to represent All in interface
}
