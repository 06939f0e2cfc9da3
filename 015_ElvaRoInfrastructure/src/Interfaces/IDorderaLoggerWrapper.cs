using System.Runtime.CompilerServices;
using ElvaRo.Infrastructure.Domain.Logging;

namespace ElvaRo.Infrastructure.Interfaces;

/// <summary>
/// Sends log entries, with the caller's metadata and extra fields, to the remote logging endpoint.
/// </summary>
public interface IDorderaLoggerWrapper
{
    void Info(string message, LogMetadata logMetadata, IReadOnlyDictionary<string, string>? extraFields = null,
        [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "");

    void Warn(string message, LogMetadata logMetadata, IReadOnlyDictionary<string, string>? extraFields = null,
        [CallerFilePath] string filePath = "", [CallerMemberName] string memberName = "");
}
