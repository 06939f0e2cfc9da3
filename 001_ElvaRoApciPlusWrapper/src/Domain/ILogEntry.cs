/*
 * A log entry with local and UTC times, a level, thread and logger names, and a message.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface ILogEntry
    {
        DateTime DateTime { get; }
        DateTime DateTimeUtc { get; }
        string Level { get; }
        string ThreadName { get; }
        string LoggerName { get; }
        string Message { get; }
    }
}
