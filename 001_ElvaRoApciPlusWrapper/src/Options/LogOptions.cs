using Microsoft.Extensions.Options;
using Serilog.Events;
using Torronix.ApciPlus.Logging;

namespace ElvaRo.ApciPlusWrapper.Options;

/// <summary>
/// Log options
/// </summary>
public class LogOptions
{
    /// <summary>
    /// Internal, so only this assembly creates these options. File and Console are get-only and
    /// always present, so they are edited in place.
    /// </summary>
    internal LogOptions()
    {
    }

    /// <summary>
    /// The severity level for file logs
    /// </summary>
    public LogSeverity Severity { get; set; }

    /// <summary>
    /// File log options
    /// </summary>
    public FileLogOptions File { get; } = new();

    /// <summary>
    /// Console log options
    /// </summary>
    public ConsoleLogOptions Console { get; } = new();
}

internal static class LogSeverityExtensions
{
    internal static LogEventLevel ConvertToSerilog(this LogSeverity logSeverity)
    {
        // Any severity not listed here falls back to Debug, the most verbose level mapped.
        return logSeverity switch
        {
            LogSeverity.Error => LogEventLevel.Error,
            LogSeverity.Warn => LogEventLevel.Warning,
            LogSeverity.Info => LogEventLevel.Information,
            LogSeverity.Debug => LogEventLevel.Debug,
            _ => LogEventLevel.Debug
        };
    }
}
