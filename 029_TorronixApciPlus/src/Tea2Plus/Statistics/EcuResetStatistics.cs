/*
 * Tick count recorded for one ECU reset.
 */
namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class EcuResetStatistics
{
    internal EcuResetStatistics(long ticks)
    {
        Ticks = ticks;
    }

    public long Ticks { get; private set; }
}
