namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

/// <summary>
/// Backed by byte, so only the top three values 0xFD to 0xFF are named. The default 0 has no name.
/// </summary>
public enum SasResetType : byte
{
    /// <summary>
    /// Deletes all SAS records in the specified ECU.
    /// </summary>
    ResetAll = 0xFD,

    /// <summary>
    /// Deletes a specific SAS information record identified by the PID and trip.
    /// </summary>
    ResetPidTripItem = 0xFE,

    /// <summary>
    /// Deletes a specific SAS information record identified by the PPID and trip.
    /// </summary>
    ResetPpidTripItem = 0xFF
}
