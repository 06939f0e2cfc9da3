using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging.Production;
#pragma warning disable CS9113
public record WriteToFileConfiguration
{
    public bool Enabled { get; init; } = true;

    public required string Path { get; init; }

    public bool RollOnFileSizeLimit { get; init; }

    public long? FileSizeLimitBytes { get; init; }

    public int? RetainedFileCountLimit { get; init; }

    /// <summary>
    /// Passed to Serilog by numeric value, so Debug (1) becomes Serilog Debug (1) and Error (4)
    /// becomes Error.
    /// </summary>
    public LogLevel LogLevel { get; init; } = LogLevel.Debug;

    /// <summary>
    /// Serilog specific - not intended for external use, in favor of <see cref="LogLevel"/>.
    /// </summary>
    public Serilog.Events.LogEventLevel LogEventLevel => (Serilog.Events.LogEventLevel)LogLevel;
}
