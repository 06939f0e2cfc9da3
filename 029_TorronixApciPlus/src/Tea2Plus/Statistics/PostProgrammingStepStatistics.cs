/*
 * Timing of the post-programming step: a total, the time spent going to the default session, and
 * per-key reset and wake-up statistics.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class PostProgrammingStepStatistics
{
    internal PostProgrammingStepStatistics(long totalTicks, Dictionary<string, EcuResetStatistics> ecuResetStatistics, Dictionary<string, EcuAwakeStatistics> ecuAwakeStatistics, long goToDefaultSession)
    {
        TotalTicks = totalTicks;
        EcuResetStatistics = ecuResetStatistics;
        EcuAwakeStatistics = ecuAwakeStatistics;
        GoToDefaultSession = goToDefaultSession;
    }

    /// <summary>
    /// With only a total, GoToDefaultSession stays 0 and both dictionaries stay null, so readers
    /// must check for null.
    /// </summary>
    internal PostProgrammingStepStatistics(long totalTicks)
    {
        TotalTicks = totalTicks;
    }

    public long TotalTicks { get; private set; }
    public long GoToDefaultSession { get; private set; }
    public Dictionary<string, EcuResetStatistics> EcuResetStatistics { get; private set; }
    public Dictionary<string, EcuAwakeStatistics> EcuAwakeStatistics { get; private set; }
}
