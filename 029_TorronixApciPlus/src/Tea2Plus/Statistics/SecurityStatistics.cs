/*
 * Tick counts for security access and for writing the fingerprint; both can be updated within the
 * assembly.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class SecurityStatistics
{
    internal SecurityStatistics(long securityAccessTicks, long writeFingerprintTicks)
    {
        SecurityAccessTicks = securityAccessTicks;
        WriteFingerprintTicks = writeFingerprintTicks;
    }

    public long SecurityAccessTicks { get; internal set; }

    public long WriteFingerprintTicks { get; internal set; }
}
