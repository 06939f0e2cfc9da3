/*
 * Whether the bus was quiet, plus message counts keyed by int.
 */
namespace Torronix.ApciPlus.Architecture.Results
{
    public interface ITrafficRequestResults
    {
        bool BusQuiet { get; }
        Dictionary<int, uint> MidsWithMessageCount { get; }
    }
}
