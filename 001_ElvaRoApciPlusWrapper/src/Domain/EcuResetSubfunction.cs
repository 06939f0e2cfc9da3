namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// No member is 0, so default(ECUResetSubfunction) has no name. The values 0x01 to 0x05 are
/// explicit.
/// </summary>
public enum ECUResetSubfunction
{
    /// <summary>
    /// Hardware reset using ignition pins to power down the ECU.
    /// </summary>
    HardReset = 0x01,
    /// <summary>
    /// Software reset by setting internal timers and polling for ignition OFF then ON.
    /// </summary>
    KeyOffOnReset = 0x02,
    /// <summary>
    /// Software reset by a jump to location 0.
    /// </summary>
    SoftReset = 0x03,
    /// <summary>
    /// Shutdown and enabling rapid power shutdown of the ECU.
    /// </summary>
    EnableRapidPowerShutDown = 0x04,
    /// <summary>
    /// Disables rapid power shutdown of the ECU.
    /// </summary>
    DisableRapidPowerShutDown = 0x05
}
