/*
 * Builds Serilog loggers: a general application log shaped by a WriteToFileConfiguration, and a
 * developer log that writes only when a marker file exists in the platform default log folder. The
 * marker check runs once, in the static constructor, and gates every logger
 * CreateTeacoreLoggerConfiguration builds.
 */
using System.Runtime.InteropServices;
using System.Text;
using Serilog;
using Serilog.Core;

namespace Torronix.ApciPlus.Logging.Production;

// ReSharper disable once InconsistentNaming
public static class ProductionSetup
{
    /// <summary>
    /// Any exception during the check leaves this false, keeping the developer log silent.
    /// </summary>
    private static readonly bool writeToTeaCoreApciDevLog = false;

    static ProductionSetup()
    {
        try
        {
            writeToTeaCoreApciDevLog = File.Exists(GetDefaultLogPath("TEACoreAPCIDevLog.txt"));
        }
#pragma warning disable CA1031
        catch
#pragma warning restore CA1031
        {
            // Nothing we need to do, we can ignore exception
        }
    }

    public static Logger CreateLoggerConfiguration(WriteToFileConfiguration? writeToFileConfiguration = null)
    {
        // With no configuration, logs go to Application.log in the working directory, using the
        // record's defaults.
        writeToFileConfiguration ??= new WriteToFileConfiguration
        {
            Path = Path.Combine(".", "Application.log")
        };

        var loggerConfiguration = new LoggerConfiguration()
            .MinimumLevel.Is(writeToFileConfiguration.LogEventLevel).Enrich.WithThreadId();

        // When disabled, the logger still exists but has no sink, so events are dropped.
        if (writeToFileConfiguration.Enabled)
        {
            loggerConfiguration.WriteTo.File(path: writeToFileConfiguration.Path,
                outputTemplate: "[{Timestamp:yyyy-MM-dd HH:mm:ss.fffzz}] [{ThreadId,3}] [{Level:u5}] {SourceContext:l} - {Message}{NewLine}",
                fileSizeLimitBytes: writeToFileConfiguration.FileSizeLimitBytes,
                rollOnFileSizeLimit: writeToFileConfiguration.RollOnFileSizeLimit,
                retainedFileCountLimit: writeToFileConfiguration.RetainedFileCountLimit,
                encoding: Encoding.Latin1);
        }

        return loggerConfiguration.CreateLogger();
    }

    public static Logger CreateTeacoreLoggerConfiguration(string? customLogPath)
    {
        var logPath = customLogPath ?? GetDefaultLogPath("TEACoreAPCIDevLog.txt");

        var loggerConfiguration = new LoggerConfiguration()
            .MinimumLevel.Information().Enrich.WithThreadId()
            .WriteTo.Logger(lc => lc.Filter
                .ByIncludingOnly(_ => writeToTeaCoreApciDevLog)
                .WriteTo.File(logPath, fileSizeLimitBytes: 314572800, rollingInterval: RollingInterval.Day, retainedFileCountLimit: 31,
                    rollOnFileSizeLimit: true, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{ThreadId,3}] {Message:lj}{NewLine}{Exception}"));

        return loggerConfiguration.CreateLogger();
    }

    private static string GetDefaultLogPath(string logfile)
    {
        string defaultLogPath;
        // E.g. on Linux, "TEACoreAPCIDevLog.txt" becomes /tmp/TEACoreAPCIDevLog.txt; other
        // non-Windows systems fall back to the system temp path.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            defaultLogPath = @"C:\temp";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            defaultLogPath = @"/tmp";
        }
        else
        {
            defaultLogPath = Path.GetTempPath();
        }

        // Combine the default log path with the log filename
        return Path.Combine(defaultLogPath, logfile);
    }
}
