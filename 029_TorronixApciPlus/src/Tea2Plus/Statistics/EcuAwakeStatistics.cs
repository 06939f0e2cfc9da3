/*
 * Tick count recorded for waking an ECU.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class EcuAwakeStatistics
{
    internal EcuAwakeStatistics(long ticks)
    {
        Ticks = ticks;
    }

    public long Ticks { get; private set; }
}
