/*
 * Carries raw message bytes and a Tea2Plus flag for legacy hardware, together with an optional
 * exception.
 */
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class LegacyHardwareComponents : ILegacyHardwareComponents
{
    public bool IsTea2Plus { get; set; }

    public byte[]? MessageData { get; set; }

    public Exception? Exception { get; set; }
}
