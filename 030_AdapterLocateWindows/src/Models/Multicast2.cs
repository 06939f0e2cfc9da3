/*
 * Maps a fixed-size native device record onto managed fields and exposes them as typed properties.
 * The record starts with a size word and a nested Multicast record, followed by the Multicast2
 * extension fields. The Multicast region forwards each property to the nested record, and the
 * Multicast2 region converts raw bytes: nonzero flags become booleans, fixed byte arrays become
 * trimmed UTF-8 strings, and code bytes become enums. Only WlanQuality and BatteryQuality fall
 * back to Unknown when out of range.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace AdapterLocate.Windows.Models;

/// <summary>
/// Sequential layout with Pack 1 puts fields back to back with no padding, so the order and size of
/// each field fix every later offset; reordering or resizing a field shifts everything after it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Multicast2
{
    public const int Length = 804;
    
    private uint deviceStatusSize;
    
    /// <summary>
    /// Embedded inline at this position, so its whole size sits before the extension fields.
    /// </summary>
    private Multicast sMulticast;
    
    private uint sf2KL30;
    private uint sf2KL15;
    private uint sf2OBD8;
    private uint sf2DIGIN3;
    private int sf2Temp;
    private byte sf2KeyOn;
    private byte sf2DigIn1;
    private byte sf2DigIn2;
    private byte sf2DigIn3;
    private byte sf2EOL;
    private byte sf2DoipState;
    
    /// <summary>
    /// ByValArray with SizeConst reserves exactly that many inline bytes; changing a size shifts
    /// all later fields.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2LastUpdate;
    
    private byte sf2SmartCablePresent;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2SmartCableSoftwareVersion;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2SmartCableHardwareRevision;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2SmartCableSerialNumber;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2SmartCableProductionDate;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2SmartCablePartNumber;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2FwVersion;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] sf2FpgaVersion;
    
    /// <summary>
    /// The SSID field is 65 bytes, not 16, so its offset arithmetic differs from the arrays above.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
    private byte[] wlanSSID;
    
    private byte wlanAuthType;
    private byte wlanEncrType;
    private byte wlanQuality;
    private byte vbatQuality;
    private byte uMulticast2;
    private uint pNext;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] szNetmask;
    
    private byte bErrorState;
    private byte uFWType;
    private byte uFWTest;
    private byte uTPM;

    /// <summary>
    /// Static fields are not part of the instance layout, so they do not affect marshalling
    /// offsets.
    /// </summary>
    private static readonly Encoding Utf8Encoding = Encoding.UTF8;
    private static readonly char[] TrimChars = ['\0', ' '];

    #region Multicast

    /// <summary>
    /// Each property here reads straight through to the nested Multicast record, with no conversion
    /// in this struct.
    /// </summary>
    public string Id => sMulticast.Id;
    public string Version => sMulticast.Version;
    public string SerialNumber => sMulticast.SerialNumber;
    public uint UpdateFrequency => sMulticast.UpdateFrequency;
    public bool IsIpv4Enabled => sMulticast.IsIpv4Enabled;
    public string Ipv4Address => sMulticast.Ipv4Address;
    public bool IsIpv6Enabled => sMulticast.IsIpv6Enabled;
    public string Ipv6Address => sMulticast.Ipv6Address;
    public uint Ipv6InterfaceIndex => sMulticast.Ipv6InterfaceIndex;
    public string PairedTester => sMulticast.PairedTester;
    public byte IsPaired => sMulticast.IsPaired;
    public byte Kl15 => sMulticast.Kl15;
    public byte Kl30 => sMulticast.Kl30;
    public DateTime DateTime => sMulticast.DateTime;
    public string DeviceName => sMulticast.DeviceName;
    public string DeviceId => sMulticast.DeviceId;
    public byte DeviceVariant => sMulticast.DeviceVariant;
    public string DeviceStatus => sMulticast.DeviceStatus;
    public string ConnectionType => sMulticast.ConnectionType;
    public string WlanSignalStrength => sMulticast.WlanSignalStrength;
    public string PackageVersion => sMulticast.PackageVersion;
    public string PackageDate => sMulticast.PackageDate;
    public string VersionBootimage => sMulticast.VersionBootimage;
    public string VersionAppimage => sMulticast.VersionAppimage;
    public byte UpdateStatusBoot => sMulticast.UpdateStatusBoot;
    public byte UpdateStatusApp => sMulticast.UpdateStatusApp;
    public byte CurrentImageBoot => sMulticast.CurrentImageBoot;
    public byte CurrentImageApp => sMulticast.CurrentImageApp;
    public string HWVerCPU => sMulticast.HWVerCPU;
    public string HWVerVehicle => sMulticast.HWVerVehicle;
    public string HWVerProduct => sMulticast.HWVerProduct;
    public string WlanMac => sMulticast.WlanMac;

    #endregion
    
    #region Multicast2

    // The voltage in mV of KL30_POWER on the SF2 power connector
    public uint KL30mV => sf2KL30;
    
    // The voltage in mV of KL15_IGNITION on the SF2 power connector
    public uint KL15mV => sf2KL15;

    public uint OBD8mV => sf2OBD8;

    public uint DIGIN3mV => sf2DIGIN3;

    public int TemperatureC => sf2Temp;

    /// <summary>
    /// Any nonzero byte reads as true; for example, 1 and 255 both give true.
    /// </summary>
    public bool KeyOn => sf2KeyOn != 0;

    public bool DigIn1 => sf2DigIn1 != 0;

    public bool DigIn2 => sf2DigIn2 != 0;

    public bool DigIn3 => sf2DigIn3 != 0;

    public bool EOL => sf2EOL != 0;

    /// <summary>
    /// The cast does no range check, so a byte of 9 yields an undefined DoipStatus value rather
    /// than NotAvailable.
    /// </summary>
    public DoipStatus DoipState => (DoipStatus)sf2DoipState;

    /// <summary>
    /// The string is decoded from the whole fixed buffer, then nulls and spaces are trimmed from
    /// both ends. For example, bytes "1.2" plus thirteen zero bytes give "1.2". Nulls between
    /// characters stay in the string, and on a default struct the array is null, so GetString
    /// throws ArgumentNullException.
    /// </summary>
    public string Sf2LastUpdate => Utf8Encoding.GetString(sf2LastUpdate).Trim(TrimChars);

    public bool SmartCablePresent => sf2SmartCablePresent != 0;

    public string SmartCableSoftwareVersion => Utf8Encoding.GetString(sf2SmartCableSoftwareVersion).Trim(TrimChars);

    public string SmartCableHardwareRevision => Utf8Encoding.GetString(sf2SmartCableHardwareRevision).Trim(TrimChars);

    public string SmartCableSerialNumber => Utf8Encoding.GetString(sf2SmartCableSerialNumber).Trim(TrimChars);

    public string SmartCableProductionDate => Utf8Encoding.GetString(sf2SmartCableProductionDate).Trim(TrimChars);

    public string SmartCablePartNumber => Utf8Encoding.GetString(sf2SmartCablePartNumber).Trim(TrimChars);

    public string Sf2FwVersion => Utf8Encoding.GetString(sf2FwVersion).Trim(TrimChars);

    public string Sf2FpgaVersion => Utf8Encoding.GetString(sf2FpgaVersion).Trim(TrimChars);

    public string WlanSSID => Utf8Encoding.GetString(wlanSSID).Trim(TrimChars);

    /// <summary>
    /// WlanAuthType has WpaPsk at zero, so an all-zero byte reads as WpaPsk.
    /// </summary>
    public WlanAuthType WlanAuthType => (WlanAuthType)wlanAuthType;

    public WlanEncryption WlanEncryption => (WlanEncryption)wlanEncrType;

    /// <summary>
    /// Bytes 0 to 4 map directly, for example 3 gives Good; anything above 4, such as 7, gives
    /// Unknown.
    /// </summary>
    public WlanQuality WlanQuality => wlanQuality > 4 ? WlanQuality.Unknown : (WlanQuality)wlanQuality;

    /// <summary>
    /// Bytes 0 to 5 map directly; anything above 5 gives Unknown.
    /// </summary>
    public BatteryQuality BatteryQuality => vbatQuality > 5 ? BatteryQuality.Unknown : (BatteryQuality)vbatQuality;

    public bool IsMulticast2 => uMulticast2 != 0;

    /// <summary>
    /// Returns empty unless both the Multicast2 flag and IPv4 are set; otherwise the 16-byte buffer
    /// is decoded and trimmed.
    /// </summary>
    public string Netmask => !IsMulticast2 || !IsIpv4Enabled
        ? string.Empty
        : Utf8Encoding.GetString(szNetmask).Trim(TrimChars);

    public bool ErrorState => bErrorState != 0;

    public FirmwareType FirmwareType => (FirmwareType)uFWType;

    /// <summary>
    /// Bits combine, so a byte of 6 reads as Boot | App.
    /// </summary>
    public FirmwareTest FirmwareTest => (FirmwareTest)uFWTest;

    public bool TPMPresent => uTPM != 0;
    
    #endregion
}
