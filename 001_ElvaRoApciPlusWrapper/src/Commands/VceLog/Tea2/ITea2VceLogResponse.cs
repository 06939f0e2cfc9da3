/*
 * Progress response with a total log count, plus log mids and log data lists, both keyed by byte.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VceLog.Tea2;

public interface ITea2VceLogResponse : IProgressResponse {
    int TotalNumberOfLogX { get; }

    IReadOnlyDictionary<byte, IVceLogMid> VceLogMids { get; }

    IReadOnlyDictionary<byte, List<IVceLogData>> VceLogData { get; }

}
