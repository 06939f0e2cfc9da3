/*
 * Log levels ordered from Trace to Error, with implicit values 0 to 4.
 */
namespace ElvaRo.ApciPlusWrapper.Options
{
    public enum LogSeverity
    {
        Trace,

        Debug,

        Info,

        Warn,

        Error,
    }
}
