namespace Torronix.ApciPlus.Architecture.ValueRecord;

public partial class MeasurementSystem
{
    /// <summary>
    /// Flags, so both values can be combined: 0x01 | 0x02 = 0x03 means both architectures.
    /// Nested here, its only user, so that it does not hide the namespace Architecture in files
    /// that import this namespace.
    /// </summary>
    [Flags]
    internal enum Architecture
    {
        Tea2 = 0x01,
        Tea2Plus = 0x02,
    }
}
