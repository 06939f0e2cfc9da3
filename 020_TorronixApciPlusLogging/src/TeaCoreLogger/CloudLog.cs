/*
 * Keeps one process-wide ILogger, created from the given factory under the category "TeaCore".
 * Initialize must run before Logger or Log is used, or they throw InvalidOperationException.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging.TeaCoreLogger;

public static class CloudLog
{
    private static ILogger? _logger;

    /// <summary>
    /// A later call replaces the stored logger for all later callers.
    /// </summary>
    public static void Initialize(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger("TeaCore");
    }

    public static ILogger Logger
    {
        get
        {
            if (_logger == null)
            {
                throw new InvalidOperationException(
                    "CloudLog has not been initialized. Call CloudLog.Initialize() with an ILoggerFactory during application startup.");
            }
            return _logger;
        }
    }

    public static void Log(string message)
    {
        Logger.LogInformation(message);
    }
}
