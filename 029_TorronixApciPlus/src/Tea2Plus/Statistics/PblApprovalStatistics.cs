/*
 * Tick count recorded for the bootloader approval step.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class PblApprovalStatistics
{
    internal PblApprovalStatistics(long ticks)
    {
        Ticks = ticks;
    }

    public long Ticks { get; private set; }
}
