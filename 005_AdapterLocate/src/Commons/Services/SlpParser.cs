/*
 * Turns an adapter's status text, a comma-separated list of (Key=Value) pairs, into an
 * IVocom2Info. Parse(byte[]) decodes ASCII and hands off to Parse(string), which splits the text
 * into a dictionary with SlpRegex and then fills each field from it. Flags are true only for the
 * exact value "1", integer fields fall back to 0, some fields are hex-decoded, and enum and
 * version fields go through the Parse helpers with their defaults. A key absent from the text
 * leaves its plain string field null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AdapterLocate.Commons.Interfaces;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Commons.Services;

public class SlpParser: ISlpParser
{
    /// <summary>
    /// Unix epoch for ParseDateTime; its Kind is Unspecified, so results carry no time zone.
    /// </summary>
    private static readonly DateTime UnixTimeBase = new DateTime(1970, 1, 1);

    /// <summary>
    /// Splits hex text into two-character chunks, one per byte.
    /// </summary>
    private static readonly Regex HexRegex = new Regex(@"(.{2})", RegexOptions.Compiled);

    private static readonly Regex SlpRegex = new Regex(
        @"\(([^=]+)=(.*?)\)(?:,|$)",
        RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>
    /// Takes the digits right after an '='; for example "x=45" yields 45.
    /// </summary>
    private static readonly Regex WlanSignalStrengthRegex = new Regex(@"=(\d+)", RegexOptions.Compiled);

    public IVocom2Info Parse(byte[] slpBytes)
    {
        // Each byte maps to one ASCII character; bytes above 127 become '?'.
        var vciDeviceString = Encoding.ASCII.GetString(slpBytes);
        return Parse(vciDeviceString);
    }

    public IVocom2Info Parse(string vocom2InfoString)
    {
        // ToDictionary throws ArgumentException if a key appears twice in the text.
        var properties = ParseProperties(vocom2InfoString);
        // Keys are case-sensitive: Kl30 sets a flag while KL30 gives the millivolt integer. A
        // missing or unrecognised DeviceVariant throws ArgumentOutOfRangeException. The IP value
        // fills both IpAddress and IPv4, and the SF2 Version value feeds both SF2Version and
        // AuthenticationMethod.
        return new Vocom2Info
        {
            ConnectionType = this.ParseConnectionType(properties.GetValueOrDefault("ConnectionType")),
            DeviceId = properties.GetIntValue("DeviceId"),
            DeviceName = ParseHexToString(properties.GetValueOrDefault("DeviceName")),
            DeviceStatus = this.ParseStatus(properties.GetValueOrDefault("DeviceStatus")),
            DeviceVariant = this.ParseDeviceVariant(properties.GetValueOrDefault("DeviceVariant")),
            IpAddress = properties.GetValueOrDefault("IP"),
            PackageVersion = properties.GetValueOrDefault("PackageVersion"),
            SerialNumber = properties.GetValueOrDefault("SerialNumber"),
            PairedTester = ParseHexToString(properties.GetValueOrDefault("PairedTester")),
            PairingKey = properties.GetValueOrDefault("PairingKey"),
            Kl15 = properties.GetValueOrDefault("Kl15") == "1",
            Kl30 = properties.GetValueOrDefault("Kl30") == "1",
            DateTime = this.ParseDateTime(properties.GetValueOrDefault("DateTime")),
            WlanSignalStrength = this.ParseWlanSignalStrength(properties.GetValueOrDefault("WlanSignalStrength")),
            IPv4 = properties.GetValueOrDefault("IP"),
            IPv6 = properties.GetValueOrDefault("IP6"),
            PackageDate = properties.GetValueOrDefault("PackageDate"),
            VersionBootImage = properties.GetValueOrDefault("VersionBootImage"),
            VersionAppImage = properties.GetValueOrDefault("VersionAppImage"),
            UpdateStatusBoot = properties.GetValueOrDefault("UpdateStatusBoot") == "1",
            UpdateStatusApp = properties.GetValueOrDefault("UpdateStatusApp") == "1",
            CurrentImageBoot = properties.GetValueOrDefault("CurrentImageBoot") == "1",
            CurrentImageApp = properties.GetValueOrDefault("CurrentImageApp") == "1",
            WlanMac = properties.GetValueOrDefault("WlanMac"),
            HwVerCPU = properties.GetValueOrDefault("HWVerCPU"),
            HwVerVehicle = properties.GetValueOrDefault("HWVerVehicle"),
            HwVerProduct = properties.GetValueOrDefault("HWVerProduct"),
            UpdateFrequency = properties.GetIntValue("UpdateFrequency"),
            KL30mV = properties.GetIntValue("KL30"),
            OBD8 = properties.GetIntValue("OBD8"),
            Temp = properties.GetIntValue("Temp"),
            KeyOn = properties.GetValueOrDefault("Keyon") == "1",
            KL30On = properties.GetValueOrDefault("KL30On") == "1",
            DigIn1 = properties.GetIntValue("DigIn1"),
            DigIn2 = properties.GetIntValue("DigIn2"),
            DigIn3 = properties.GetIntValue("DigIn3"),
            EOL = properties.GetIntValue("EOL"),
            DoipState = properties.GetIntValue("DoipState"),
            Time = properties.GetValueOrDefault("Time"),
            SF2Time = properties.GetValueOrDefault("SF2Time"),
            IsSmartCablePresent = properties.GetValueOrDefault("SmartCable_Present") == "1",
            SmartCableSoftwareVersion = properties.GetValueOrDefault("SmartCable_SoftwareVersion"),
            SmartCableHardwareRevision = properties.GetValueOrDefault("SmartCable_HardwareRevision"),
            SmartCableSerialNumber = properties.GetValueOrDefault("SmartCable_SerialNumber"),
            SmartCableProductionDate = properties.GetValueOrDefault("SmartCable_ProductionDate"),
            SmartCablePartNumber = properties.GetValueOrDefault("SmartCable_PartNumber"),
            SF2SwInfo = properties.GetValueOrDefault("SF2 SW Info"),
            SF2Version = properties.GetValueOrDefault("SF2 Version"),
            AuthenticationMethod = this.ParseAuthenticationMethod(properties.GetValueOrDefault("SF2 Version")),
            FPGAVersion = properties.GetValueOrDefault("FPGA Version"),
            SSID = ParseHexToString(properties.GetValueOrDefault("SSID")),
            WlanAuthType = properties.GetIntValue("WlanAuthType"),
            WlanEncrType = properties.GetIntValue("WlanEncrType"),
        };
    }

    /// <summary>
    /// Blank text or an unknown name gives Infra; matching ignores case.
    /// </summary>
    public Vocom2ConnectionType ParseConnectionType(string? connectionType)
    {
        if (string.IsNullOrWhiteSpace(connectionType))
        {
            return Vocom2ConnectionType.Infra;
        }

        // Enum.TryParse also accepts numeric text, so a number outside the defined values comes
        // back as that number cast to the enum rather than as Infra.
        if (!Enum.TryParse(connectionType, true, out Vocom2ConnectionType type))
        {
            return Vocom2ConnectionType.Infra;
        }

        return type;
    }

    /// <summary>
    /// Blank text or an unknown name gives Booting; matching ignores case.
    /// </summary>
    public VocomStatus ParseStatus(string? vocomStatus)
    {
        if (string.IsNullOrWhiteSpace(vocomStatus))
        {
            return VocomStatus.Booting;
        }

        // As with ConnectionType, numeric text parses even when it names no defined status.
        if (!Enum.TryParse(vocomStatus, true, out VocomStatus status))
        {
            return VocomStatus.Booting;
        }

        return status;
    }

    public Vocom2Type ParseDeviceVariant(string? deviceVariant)
    {
        // Only the texts "1" and "3" are recognised; null, blank or any other text throws, and
        // Parse lets that exception through.
        switch (deviceVariant)
        {
            case "1":
                return Vocom2Type.Tough;
            case "3":
                return Vocom2Type.Tgw;
            default:
                throw new ArgumentOutOfRangeException(
                    "deviceVariant",
                    $"Device variant - {deviceVariant} - is not supported!");
        }
    }

    public Vocom2Type ParseDeviceVariant(byte deviceVariant)
    {
        // Byte form of the same mapping: only 1 and 3 are accepted, and every other value throws.
        switch (deviceVariant)
        {
            case 1:
                return Vocom2Type.Tough;
            case 3:
                return Vocom2Type.Tgw;
            default:
                throw new ArgumentOutOfRangeException(
                    "deviceVariant",
                    $"Device variant - {deviceVariant} - is not supported!");
        }
    }

    public int ParseWlanSignalStrength(string? wlanSignalStrength)
    {
        if (string.IsNullOrWhiteSpace(wlanSignalStrength))
        {
            return 0;
        }

        // Text without an '=' followed by a digit gives 0, as blank input does.
        if (!WlanSignalStrengthRegex.IsMatch(wlanSignalStrength))
        {
            return 0;
        }

        // Only the first match counts, so "a=12,b=34" gives 12. A digit run too large for int
        // makes int.Parse throw OverflowException.
        return int.Parse(
            WlanSignalStrengthRegex
                .Matches(wlanSignalStrength)
                .Cast<Match>()
                .Select(m => m.Groups[1].Value)
                .FirstOrDefault());
    }

    private static IDictionary<string, string> ParseProperties(string source)
    {
        // Text that matches no pair is skipped; input with no pairs gives an empty dictionary.
        return SlpRegex
            .Matches(source)
            .Cast<Match>()
            .Select(m => new
            {
                Key = m.Groups[1].Value,
                Value = m.Groups[2].Value,
            })
            .ToDictionary(x => x.Key, x => x.Value);
    }

    private string? ParseDateTime(string? dateTimeText)
    {
        if (dateTimeText == null)
        {
            return default;
        }

        // Non-numeric, negative or out-of-range text is returned as it is, not rejected.
        if (!uint.TryParse(dateTimeText, out uint buffer))
        {
            return dateTimeText;
        }

        // Reads the number as seconds since the epoch: "0" gives 01/01/1970 00:00:00 and "86400"
        // gives 01/02/1970 00:00:00, in the invariant culture's month/day/year format.
        var value = UnixTimeBase.AddSeconds(buffer);

        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    private static string ParseHexToString(string? hexText)
    {
        if (string.IsNullOrWhiteSpace(hexText))
        {
            return string.Empty;
        }

        // Pairs characters from the left: "4142" gives bytes 0x41 and 0x42 and the text "AB". An
        // odd trailing character is dropped, and a pair that is not hex makes Convert.ToByte throw
        // FormatException.
        var bytes = HexRegex
            .Matches(hexText)
            .Cast<Match>()
            .Select(m => new { MatchItem = m, ByteValue = Convert.ToByte(m.Value, 16) })
            .Select(b => b.ByteValue)
            .ToArray();

        // Leading and trailing spaces in the decoded text, such as bytes 20, are trimmed away.
        return Encoding.ASCII.GetString(bytes).Trim();
    }

    /// <summary>
    /// Only the part before the first '.' matters. For example "100.2" gives Ssl (AES256 with a
    /// random IV), "3.1" gives SeedAndKey (AES256 with a fixed IV), "0.5" gives None, and "abc.1"
    /// or "7" gives Basic (MD5).
    /// </summary>
    public AuthenticationMethod? ParseAuthenticationMethod(string? sf2Version)
    {
        if (string.IsNullOrWhiteSpace(sf2Version))
        {
            // 空の場合，認証方式はMD5
            return AuthenticationMethod.Basic;
        }

        if (!sf2Version.Contains('.'))
        {
            // "."を含まない場合，認証方式はMD5
            return AuthenticationMethod.Basic;
        }

        var splittedSf2VersionList = sf2Version.Split('.');
        if (!uint.TryParse(splittedSf2VersionList[0], out var mainVersion))
        {
            // 数字に変換できない場合，認証方式はMD5
            return AuthenticationMethod.Basic;
        }

        // Main番号
        // - 100: AES256(RNGによるランダム初期化ベクトル)
        // - 0以外: AES256(固定初期化ベクトル)
        // - 0: なし
        if (mainVersion == 100)
        {
            return AuthenticationMethod.Ssl;
        }
        else
        {
            return mainVersion != 0
                ? AuthenticationMethod.SeedAndKey
                : AuthenticationMethod.None;
        }
    }
}
