namespace ElvaRo.Core.Domain;

/// <summary>
/// Settings of the program's logs: severity, the log files, the console and the remote logger.
/// </summary>
public class LogOptions
{
    public LogSeverity Severity { get; set; } = LogSeverity.Debug;

    public FileLogOptions File { get; } = new();

    public ConsoleLogOptions Console { get; } = new();

    public DorderaLoggerOptions DorderaLogger { get; } = new();
}

public class FileLogOptions
{
    /// <summary>
    /// Log files older than this are removed.
    /// </summary>
    public TimeSpan Age { get; set; } = TimeSpan.FromDays(7);

    public bool IsEnabled { get; set; } = true;

    /// <summary>
    /// Whether the actor system gets its own log file.
    /// </summary>
    public bool EnableAkka { get; set; }

    public TimeSpan FlushToDiskInterval { get; set; } = TimeSpan.FromSeconds(1);

    public DirectoryInfo Directory { get; set; } = new(".");

    public long FileSize { get; set; } = 10 * 1024 * 1024;

    public int RetainedFileCountLimit { get; set; } = 50;
}

public class ConsoleLogOptions
{
    public bool IsEnabled { get; set; } = true;
}

public class DorderaLoggerOptions
{
    /// <summary>
    /// Path of the remote logger, relative to the backend's API endpoint.
    /// </summary>
    public string? Url { get; set; }
}
