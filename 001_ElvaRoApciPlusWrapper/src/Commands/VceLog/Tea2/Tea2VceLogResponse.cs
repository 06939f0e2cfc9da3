using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.VceLog.Tea2;

/// <summary>
/// TEA2 VCE Log response.
/// </summary>
public class Tea2VceLogResponse : ITea2VceLogResponse
{
    /// <summary>
    /// Gets or sets the total number of log extent that is requested, and which is known from the VCE.
    /// </summary>
    public int TotalNumberOfLogX
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the VCE log MIDs.
    /// </summary>
    public IReadOnlyDictionary<byte, IVceLogMid> VceLogMids
    {
        // Keyed by a byte identifier; the same key set is expected to index VceLogData.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the VCE log data list.
    /// </summary>
    public IReadOnlyDictionary<byte, List<IVceLogData>> VceLogData
    {
        // Each key maps to a list, so one identifier can carry several log entries.
        get; set;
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
