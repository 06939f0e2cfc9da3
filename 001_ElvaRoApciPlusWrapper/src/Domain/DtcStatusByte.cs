namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Bit encoded flags describing the status of an individual ECU fault code (DTC - diagnostic trouble code)
/// </summary>
[Flags]
public enum DtcStatusByte
{
    None = 0,
    /// <summary>
    /// Fault code failed test
    /// </summary>
    TestFailed = 0x01,
    /// <summary>
    /// Fault code failed test during the current operation cycle only
    /// </summary>
    TestFailedThisOperationCycle = 0x02,
    /// <summary>
    /// Fault code failed the first time in the current operation cycle
    /// </summary>
    PendingDtc = 0x04,
    /// <summary>
    /// Fault code failed an emissions related test during consecutive operation cycles
    /// </summary>
    ConfirmedDtc = 0x08,
    /// <summary>
    /// Fault code is was not tested since the most recent fault clear
    /// </summary>
    TestNotCompletedSinceLastClear = 0x10,
    /// <summary>
    /// Fault code failed test since the most recent fault clear
    /// </summary>
    TestFailedSinceLastClear = 0x20,
    /// <summary>
    /// Fault code was not tested in the current operation cycle
    /// </summary>
    TestNotCompletedThisOperationCycle = 0x40,
    /// <summary>
    /// Indicates the Malfunction Indicator Lamp (MIL) status for this fault code.
    /// Field <see cref="DtcStatusByte.ConfirmedDtc"/> is not sufficient for MIL illumination.
    /// </summary>
    WarningIndicatorRequested = 0x80,

    /// <summary>
    /// The OR of all eight flags, 0x01 through 0x80. HasFlag(None) is always true because None is
    /// zero.
    /// </summary>
    All = 0xFF
}
