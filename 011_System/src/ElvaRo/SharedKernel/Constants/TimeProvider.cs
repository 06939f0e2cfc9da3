/*
 * Exposes when the current process started, read once from the process record, as a DateTime and
 * as sortable text.
 */
using System.Diagnostics;

namespace ElvaRo.SharedKernel.Constants;

public static class TimeProvider
{
    public const string DateTimeFormat = "yyyyMMddHHmmssfff";

    private static readonly Lazy<DateTime> lazyStartupDateTime = new(() =>
    {
        var process = Process.GetCurrentProcess();

        return process.StartTime;
    });

    /// <summary>
    /// Must stay below lazyStartupDateTime, because static fields initialize in declaration order.
    /// </summary>
    public static readonly DateTime StartupDateTime = lazyStartupDateTime.Value;

    public static readonly string StartupDateTimeText = StartupDateTime.ToString(DateTimeFormat);
}
