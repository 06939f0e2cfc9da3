namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// Flags, so both values can be combined: 0x01 | 0x02 = 0x03 means both architectures.
/// </summary>
[Flags]
internal enum Architecture
{
    Tea2 = 0x01,
    Tea2Plus = 0x02,
}
