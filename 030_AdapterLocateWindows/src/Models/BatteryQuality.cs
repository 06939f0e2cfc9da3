namespace AdapterLocate.Windows.Models;

public enum BatteryQuality : byte
{
    /// <summary>
    /// Zero is also what any out-of-range raw value maps to.
    /// </summary>
    Unknown = 0,       // Status is unknown (initial value)

    // Battery charge levels
    CriticalLow = 1,   // Critical low battery charge level
    Low = 2,           // Low battery charge level
    Normal = 3,        // Normal/standard battery charge level
    High = 4,          // High battery charge level
    CriticalHigh = 5   // Critical high battery charge level
}
