namespace ElvaRo.ApciPlusWrapper.Domain;

public enum ArchitectureRequestProperties
{
    /// <summary>
    /// Value 0, so an unset Properties field means DoNothing.
    /// </summary>
    DoNothing,
    /// <summary>
    /// Sets the VCI and vehicle to 250 kbit/s after architecture request is completed
    /// and try to find the requested CAN-IDs at 250 kbit/s first and at 500 kbit/s second
    /// </summary>
    Try250KFirst,
    /// <summary>
    /// Sets the VCI and vehicle to 500 kbit/s after architecture request is completed
    /// and try to find the requested CAN-IDs at 500 kbit/s first and if not found at 250 kbit/s second
    /// </summary>
    Try500KFirst
}
