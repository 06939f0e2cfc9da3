/*
 * Tick count recorded for the programming-dependency check.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class CheckProgrammingDependenciesStatistics
{
    internal CheckProgrammingDependenciesStatistics(long ticks)
    {
        Ticks = ticks;
    }

    public long Ticks { get; private set; }
}
