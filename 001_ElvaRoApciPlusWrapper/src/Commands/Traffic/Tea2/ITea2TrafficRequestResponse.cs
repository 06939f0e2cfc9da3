/*
 * Progress response with a bus quiet flag and message counts keyed by mid.
 */
namespace ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;

public interface ITea2TrafficRequestResponse : IProgressResponse
{
    bool BusQuiet { get; }

    IReadOnlyDictionary<int, uint> MidsWithMessageCount { get; }
}
