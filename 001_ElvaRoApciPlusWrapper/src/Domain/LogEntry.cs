/*
 * One log record with local and UTC timestamps, plus level, thread, logger name and message; each
 * text field may be null.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class LogEntry : ILogEntry
{
    public DateTime DateTime { get; set; }

    public DateTime DateTimeUtc { get; set; }

    public string? Level { get; set; }

    public string? ThreadName { get; set; }

    public string? LoggerName { get; set; }

    public string? Message { get; set; }
}
