namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Reset types of ECUReset (0x11).
    /// </summary>
    public enum ECUResetSubfunction : byte
    {
        HardReset = 0x01,
        KeyOffOnReset = 0x02,
        SoftReset = 0x03,
        EnableRapidPowerShutDown = 0x04,
        DisableRapidPowerShutDown = 0x05,
    }
}
