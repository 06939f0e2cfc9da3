/*
 * Turns a backend 'utctime' JSON response, whose timestamp fields arrive as separate strings, into
 * a UTC DateTime. A missing timestamp object raises SovdSetTimeException, and a field that is not
 * a number raises a parse exception.
 */
using System.Globalization;

using ElvaRo.Core.Exceptions;

namespace ElvaRo.Infrastructure.Domain;

internal class UtcTimeResponse
{
    /// <summary>
    /// Newtonsoft maps the JSON key "UTCTimestamp" to this property, so the key's casing in the
    /// response has to match.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("UTCTimestamp")]
    public UtcTimestampPart UTCTimestamp { get; set; }

    public DateTime ToDateTime()
    {
        if (this.UTCTimestamp == null)
        {
            throw new SovdSetTimeException("Backend 'utctime' response did not contain a 'UTCTimestamp' value.");
        }

        // Each string part is parsed with the invariant culture, and the result is tagged as UTC.
        // For example, Hours "7" becomes 7. Values outside the DateTime ranges, such as Month
        // "13", make the constructor throw ArgumentOutOfRangeException.
        return new DateTime(
            int.Parse(this.UTCTimestamp.Year, CultureInfo.InvariantCulture),
            int.Parse(this.UTCTimestamp.Month, CultureInfo.InvariantCulture),
            int.Parse(this.UTCTimestamp.Day, CultureInfo.InvariantCulture),
            int.Parse(this.UTCTimestamp.Hours, CultureInfo.InvariantCulture),
            int.Parse(this.UTCTimestamp.Minutes, CultureInfo.InvariantCulture),
            int.Parse(this.UTCTimestamp.Seconds, CultureInfo.InvariantCulture),
            DateTimeKind.Utc);
    }
}

internal class UtcTimestampPart
{
    /// <summary>
    /// The empty-string defaults mean an absent field reaches int.Parse as "", which throws
    /// FormatException rather than a null error.
    /// </summary>
    public string Year { get; set; } = string.Empty;
    public string Month { get; set; } = string.Empty;
    public string Day { get; set; } = string.Empty;
    public string Hours { get; set; } = string.Empty;
    public string Minutes { get; set; } = string.Empty;
    public string Seconds { get; set; } = string.Empty;
}
