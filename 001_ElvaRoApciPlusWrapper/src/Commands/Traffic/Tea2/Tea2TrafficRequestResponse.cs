using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;

/// <summary>
/// TEA2 traffic request response.
/// </summary>
public class Tea2TrafficRequestResponse : ITea2TrafficRequestResponse
{
    /// <summary>
    /// Gets or sets a value indicating whether the bus is quiet.
    /// </summary>
    public bool BusQuiet
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the MIDs with message count.
    /// </summary>
    public IReadOnlyDictionary<int, uint> MidsWithMessageCount
    {
        // Keyed by int, unlike the byte keys in the log response, with a message count per
        // identifier.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the progress.
    /// </summary>
    public uint Progress
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the request was cancelled.
    /// </summary>
    public bool? Cancelled
    {
        // Nullable so that a response can leave cancellation unreported instead of claiming false.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the error.
    /// </summary>
    public ApciPlusWrapperException? Error
    {
        // Null unless the run failed; failures are delivered as data in the stream.
        get;
        set;
    }
}
