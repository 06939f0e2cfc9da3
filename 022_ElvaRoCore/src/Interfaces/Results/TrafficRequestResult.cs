/*
 * Reports whether the bus was quiet and a message count for each integer key.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class TrafficRequestResult : ITrafficRequestResult
{
    public bool BusQuiet { get; set; }

    public IReadOnlyDictionary<int, uint> MidsWithMessageCount { get; set; } = default!;

    /// <summary>
    /// Because this is an explicit implementation, Progress is reachable only through an IResult
    /// reference, not through this class type.
    /// </summary>
    uint IResult.Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
