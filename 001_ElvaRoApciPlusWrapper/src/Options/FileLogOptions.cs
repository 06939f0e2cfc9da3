namespace ElvaRo.ApciPlusWrapper.Options;

/// <summary>
/// File log options
/// </summary>
public class FileLogOptions
{
    /// <summary>
    /// Created by LogOptions. Defaults: 7 days of age, a flush every second, the current working
    /// directory, 10 * 1024 * 1024 = 10,485,760 bytes per file, 50 retained files and 5 retained
    /// debug files.
    /// </summary>
    internal FileLogOptions()
    {
    }

    /// <summary>
    /// Hours to keep old log files. Files that are older than these hours will be deleted.
    /// </summary>
    public TimeSpan Age { get; set; } = TimeSpan.FromDays(7);

    /// <summary>
    /// Enable log to file
    /// </summary>
    public bool IsEnabled { get; set; } = true;

    /// <summary>
    /// The time between flush to disk
    /// </summary>
    public TimeSpan FlushToDiskInterval { get; set; } = TimeSpan.FromSeconds(1);

    /// <summary>
    /// The directory for log files.
    /// </summary>
    public DirectoryInfo Directory { get; set; } = new(".");

    /// <summary>
    /// The maximum size in bytes of a log before it rollover to a new log.
    /// </summary>
    public long FileSize { get; set; } = 10 * 1024 * 1024;

    /// <summary>
    /// The number of retained log files before last log file will overwritten.
    /// </summary>
    public int RetainedFileCountLimit { get; set; } = 50;

    /// <summary>
    /// The number of retained debug log files before last log file will overwritten.
    /// </summary>
    public int RetainedDebugFileCountLimit { get; set; } = 5;
}
