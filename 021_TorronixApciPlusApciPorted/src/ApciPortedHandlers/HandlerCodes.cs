namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    /// <summary>
    /// PID and PPID formats the monitor reads take besides 0 (numeric): the enum format is read as
    /// text (1, as the database numbers strings), the other one as a number.
    /// </summary>
    internal enum Format : byte
    {
        FormatEnum = 1,
        FormatOldAndSim = 3
    }

    /// <summary>
    /// Fault times: what the caller asks for (the service passes wantTimes as 1) and which times a
    /// read fault carries in TimesIncluded.
    /// </summary>
    internal enum Request : byte
    {
        FaultDiagnosisTimesRequested = 1,
        FirstTimeValidTimeRequested = 1,
        BothTimesValidTimeRequested = 2
    }
}
