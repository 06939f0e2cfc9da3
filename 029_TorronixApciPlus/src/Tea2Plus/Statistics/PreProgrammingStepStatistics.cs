/*
 * Total tick count recorded for the pre-programming step.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class PreProgrammingStepStatistics
{
    internal PreProgrammingStepStatistics(long totalTicks)
    {
        TotalTicks = totalTicks;
    }

    public long TotalTicks { get; private set; }
}
