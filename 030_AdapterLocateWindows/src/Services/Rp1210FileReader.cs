using AdapterLocate.Windows.Constants;
using AdapterLocate.Windows.Interfaces;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Services;

/// <summary>
/// Reads the RP1210 driver list file and, for each vendor it names under
/// [RP1210Support] APIImplementations, the vendor's own INI file in the Windows folder. A vendor
/// whose INI file is missing is skipped; without the list file there are no vendors.
/// </summary>
public class Rp1210FileReader : IRp1210FileReader
{
    private const string Rp1210SupportSection = "RP1210Support";
    private const string VendorInformationSection = "VendorInformation";
    private const string DeviceInformationSection = "DeviceInformation";
    private const string ProtocolInformationSection = "ProtocolInformation";

    private readonly IFileService fileService;

    public Rp1210FileReader(IFileService fileService)
    {
        this.fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
    }

    public IReadOnlyList<IGenericRp1210Info> GetRp1210InfoByVendor()
    {
        if (!fileService.FileExists(FileLocation.Rp1210IniFilePath))
        {
            return new List<IGenericRp1210Info>(0);
        }

        var support = ParseIni(fileService.ReadTextFile(FileLocation.Rp1210IniFilePath));
        var result = new List<IGenericRp1210Info>();

        // A vendor listed twice is read and added twice; SplitList trims names and drops empty
        // entries, so "A, ,B" gives A and B.
        foreach (var vendor in SplitList(GetValue(support, Rp1210SupportSection, "APIImplementations")))
        {
            var vendorIniPath = fileService.JoinPaths(FileLocation.WindowsFolderPath, vendor + ".ini");

            if (!fileService.FileExists(vendorIniPath))
            {
                continue;
            }

            var ini = ParseIni(fileService.ReadTextFile(vendorIniPath));
            result.Add(ReadVendor(vendor, ini));
        }

        return result;
    }

    private GenericRp1210Info ReadVendor(string vendor, Dictionary<string, Dictionary<string, string>> ini)
    {
        string Vendor(string key) => GetValue(ini, VendorInformationSection, key);

        // DriverPath is built from the system folder and never checked, so a vendor whose INI
        // exists but whose DLL does not still appears. Devices=1,2 reads sections
        // DeviceInformation1 and DeviceInformation2; an id without its section yields an entry of
        // empty strings and zeros rather than being skipped, and protocols work the same way.
        return new GenericRp1210Info
        {
            Rp1210Name = vendor,
            DriverPath = fileService.JoinPaths(Environment.SystemDirectory, vendor + ".dll"),
            Name = Vendor("Name"),
            Address1 = Vendor("Address1"),
            Address2 = Vendor("Address2"),
            City = Vendor("City"),
            State = Vendor("State"),
            Country = Vendor("Country"),
            Postal = Vendor("Postal"),
            Telephone = Vendor("Telephone"),
            Fax = Vendor("Fax"),
            VendorUrl = Vendor("VendorURL"),
            MessageString = Vendor("MessageString"),
            ErrorString = Vendor("ErrorString"),
            TimestampWeight = ToInt(Vendor("TimeStampWeight")),
            AutoDetectCapable = ToBool(Vendor("AutoDetectCapable")),
            Version = Vendor("Version"),
            Rp1210 = Vendor("RP1210"),
            DebugLevel = ToInt(Vendor("DebugLevel")),
            DebugFile = Vendor("DebugFile"),
            DebugMode = ToInt(Vendor("DebugMode")),
            DebugFileSize = ToInt(Vendor("DebugFileSize")),
            NumberOfRtsCtsSessions = ToInt(Vendor("NumberOfRTSCTSSessions")),
            CanFormatsSupported = ToIntList(Vendor("CANFormatsSupported")),
            J1939Addresses = ToInt(Vendor("J1939Addresses")),
            CanAutoBaud = ToBool(Vendor("CANAutoBaud")),
            J1708FormatsSupported = ToIntList(Vendor("J1708FormatsSupported")),
            Iso15765FormatsSupported = ToIntList(Vendor("ISO15765FormatsSupported")),
            Devices = SplitList(Vendor("Devices"))
                .Select(id => ReadDevice(ini, DeviceInformationSection + id))
                .ToList(),
            Protocols = SplitList(Vendor("Protocols"))
                .Select(id => ReadProtocol(ini, ProtocolInformationSection + id))
                .ToList(),
        };
    }

    private static IGenericRp1210DeviceInfo ReadDevice(Dictionary<string, Dictionary<string, string>> ini, string section)
    {
        return new GenericRp1210DeviceInfo
        {
            DeviceId = ToInt(GetValue(ini, section, "DeviceID")),
            DeviceDescription = GetValue(ini, section, "DeviceDescription"),
            DeviceName = GetValue(ini, section, "DeviceName"),
            DeviceParams = GetValue(ini, section, "DeviceParams"),
            MultiCanChannels = ToInt(GetValue(ini, section, "MultiCANChannels")),
            MultiJ1939Channels = ToInt(GetValue(ini, section, "MultiJ1939Channels")),
            MultiIso15765Channels = ToInt(GetValue(ini, section, "MultiISO15765Channels")),
            MultiJ2284Channels = ToInt(GetValue(ini, section, "MultiJ2284Channels")),
            MultiIescanChannels = ToInt(GetValue(ini, section, "MultiIESCANChannels")),
        };
    }

    private static IGenericRp1210ProtocolInfo ReadProtocol(Dictionary<string, Dictionary<string, string>> ini, string section)
    {
        // ProtocolId comes from the section name: ProtocolInformation3 gives 3, and a non-numeric
        // id gives 0.
        return new GenericRp1210ProtocolInfo
        {
            ProtocolId = ToInt(section.Substring(ProtocolInformationSection.Length)),
            ProtocolDescription = GetValue(ini, section, "ProtocolDescription"),
            ProtocolSpeed = GetValue(ini, section, "ProtocolSpeed"),
            ProtocolString = GetValue(ini, section, "ProtocolString"),
            ProtocolParams = GetValue(ini, section, "ProtocolParams"),
            Devices = ToIntList(GetValue(ini, section, "Devices")),
        };
    }

    /// <summary>
    /// Sections and keys are matched ignoring case; a line starting with ';' is a comment, and a
    /// key repeated in one section keeps its last value.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> ParseIni(string text)
    {
        var sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string>? current = null;

        // The Trim below also strips the '\r' of CRLF line endings, so Windows-style files parse
        // the same.
        foreach (var rawLine in text.Split('\n'))
        {
            var line = rawLine.Trim();

            // Only whole lines are comments: in "Name=X ; note" the value is "X ; note".
            if (line.Length == 0 || line.StartsWith(';'))
            {
                continue;
            }

            if (line.StartsWith('[') && line.EndsWith(']'))
            {
                var name = line[1..^1].Trim();

                // A section that appears twice is merged into the first one, later keys
                // overwriting earlier ones.
                if (!sections.TryGetValue(name, out current))
                {
                    current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    sections[name] = current;
                }

                continue;
            }

            var separator = line.IndexOf('=');

            // Lines before any section, lines without '=', and lines starting with '=' (an empty
            // key) are dropped.
            if (current is null || separator <= 0)
            {
                continue;
            }

            // The split is at the first '=', so "Params=a=b" keeps the value "a=b".
            current[line[..separator].Trim()] = line[(separator + 1)..].Trim();
        }

        return sections;
    }

    /// <summary>
    /// A missing section or key reads as an empty string.
    /// </summary>
    private static string GetValue(Dictionary<string, Dictionary<string, string>> ini, string section, string key)
        => ini.TryGetValue(section, out var values) && values.TryGetValue(key, out var value) ? value : string.Empty;

    private static IEnumerable<string> SplitList(string value)
        => value.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// Empty or non-numeric text, including hex such as 0x10, reads as 0, indistinguishable from an
    /// explicit 0.
    /// </summary>
    private static int ToInt(string value)
        => int.TryParse(value, out var result) ? result : 0;

    /// <summary>
    /// Vendor files write flags as yes/no, true/false or 1/0.
    /// </summary>
    private static bool ToBool(string value)
        => value.Equals("yes", StringComparison.OrdinalIgnoreCase)
            || value.Equals("true", StringComparison.OrdinalIgnoreCase)
            || value == "1";

    /// <summary>
    /// Entries that are not numbers become 0 rather than being dropped: "1,x,3" gives [1, 0, 3].
    /// </summary>
    private static IReadOnlyList<int> ToIntList(string value)
        => SplitList(value).Select(ToInt).ToList();
}
