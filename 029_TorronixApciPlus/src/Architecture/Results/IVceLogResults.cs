/*
 * VceLog mids and data lists, each keyed by a byte, plus collected errors.
 */
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IVceLogResults
{
    Dictionary<byte, VceLogMid> VceLogMids { get; }
    Dictionary<byte, List<VceLogData>> VceLogData { get; }
    List<Exception> Errors { get; }
}
