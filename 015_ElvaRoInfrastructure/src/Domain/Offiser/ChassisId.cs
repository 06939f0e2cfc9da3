/*
 * Converts a chassis identifier string into a series and a number, and formats it back to a fixed
 * width. An 11-character input is split into five series characters and six number characters; any
 * other input goes through the regex. Blank or unmatched input gives null.
 */
using System.Text.RegularExpressions;

namespace ElvaRo.Infrastructure.Domain.Offiser;

public class ChassisId
{
    /// <summary>
    /// Group 1 takes the leading alphanumerics; group 2 takes the trailing digits. Example: "FH
    /// 123456" gives "FH" and "123456".
    /// </summary>
    private static readonly Regex chassisIdRegex = new Regex(@"^([a-z0-9]+(?=[^a-z0-9])|[a-z0-9]*[a-z]|[a-z0-9]+).*?([0-9]+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public string Series { get; set; }

    public string Number { get; set; }

    public static implicit operator ChassisId(string chassisIdString)
    {
        if (string.IsNullOrWhiteSpace(chassisIdString))
        {
            return null;
        }

        // 5 + 6
        const int seriesNumberLength = 11;
        // Example: "FH   123456" gives Series "FH" and Number "123456".
        if (chassisIdString.Length == seriesNumberLength)
        {
            return new ChassisId
            {
                Series = chassisIdString[..5].Trim().ToUpperInvariant(),
                Number = chassisIdString[5..].Trim(),
            };
        }

        if (!chassisIdRegex.IsMatch(chassisIdString))
        {
            return null;
        }

        // The pattern is anchored at both ends, so at most one match exists.
        return chassisIdRegex.Matches(chassisIdString).Cast<Match>()
            .Where(m => m.Groups.Count == 3)
            .Select(m => new
            {
                m,
                series = m.Groups[1].Value.ToUpperInvariant(),
            }).Select(c => new
            {
                c,
                c.m.Groups[2].Value,
            })
            .Select(c => new ChassisId
            {
                Series = c.c.series,
                Number = c.Value,
            }).FirstOrDefault();
    }

    public override string ToString()
    {
        var series = this.Series?.Trim()?.ToUpperInvariant();
        var number = this.Number?.Trim()?.ToUpperInvariant() ?? "0";
        // Example: Series "FH" and Number "42" give "FH   000042". A null Number gives "000000",
        // and numbers longer than six digits are not cut.
        return $"{series,-5}{number.PadLeft(6, '0')}";
    }
}
