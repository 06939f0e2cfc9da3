namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Status values reported for a test execution.
/// </summary>
public enum TestExecutionStatus
{
    /// <summary>
    /// The test has completed normally
    /// </summary>
    CompletedNormally = 0,

    /// <summary>
    /// If the test was stopped during execution using a stop request
    /// </summary>
    StoppedBeforeCompleted = 0x01,

    /// <summary>
    /// From 0x08 to 0x7F are used for custom Execution Statuses, they also need to be declared as const
    /// </summary>
    FirstECUSpecific = 0x08,
    /// <summary>
    /// Last value of the ECU specific range that starts at FirstECUSpecific.
    /// </summary>
    LastEcuSpecific = 0x7F
}
