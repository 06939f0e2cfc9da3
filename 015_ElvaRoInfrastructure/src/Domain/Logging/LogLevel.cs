/*
 * Orders log severities from Trace up to Error, with None last.
 */
namespace ElvaRo.Infrastructure.Domain.Logging;

internal enum LogLevel
{
    Trace,
    Debug,
    Info,
    Warn,
    Error,
    None
}
