namespace Torronix.ApciPlus.Tools;

/// <summary>
/// Reads an INI file ([section] headers, key=value lines, ';' or '#' comments) once and looks
/// values up by section and key. A missing value gives null; the first of repeated keys wins.
/// </summary>
public class IniFileParser
{
    private readonly List<(string Section, string Key, string Value)> entries = new();

    public IniFileParser(string iniPath)
    {
        string section = string.Empty;
        foreach (var rawLine in File.ReadAllLines(iniPath))
        {
            var line = rawLine.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                continue;
            if (line[0] == '[' && line[^1] == ']')
            {
                section = line[1..^1].Trim();
                continue;
            }
            int equals = line.IndexOf('=');
            if (equals < 0)
                continue;
            entries.Add((section, line[..equals].Trim(), line[(equals + 1)..].Trim()));
        }
    }

    /// <summary>
    /// Section and key compared case-sensitively.
    /// </summary>
    public string? GetSetting(string section, string key) => Find(section, key, StringComparison.Ordinal);

    /// <summary>
    /// Section and key compared without regard to case.
    /// </summary>
    public string? GetSettingIgnoreCase(string section, string key) => Find(section, key, StringComparison.OrdinalIgnoreCase);

    private string? Find(string section, string key, StringComparison comparison)
    {
        foreach (var entry in entries)
        {
            if (string.Equals(entry.Section, section, comparison) && string.Equals(entry.Key, key, comparison))
                return entry.Value;
        }
        return null;
    }
}
