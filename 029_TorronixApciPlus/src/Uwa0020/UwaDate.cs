using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Packed native date. The month is zero-based as in UwaDateMonth.
/// </summary>
[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaDate
{
    public ushort year;
    public UwaDateMonth month;
    public byte day;

    /// <summary>
    /// Takes a date as the adapter reports it; text that is no date leaves the default date.
    /// </summary>
    public UwaDate(string date)
    {
        this = default;
        if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value))
        {
            year = (ushort)value.Year;
            month = (UwaDateMonth)(value.Month - 1);
            day = (byte)value.Day;
        }
    }
}
