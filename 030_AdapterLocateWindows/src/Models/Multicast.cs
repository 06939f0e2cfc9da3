using System;
using System.Runtime.InteropServices;
using System.Text;
using static AdapterLocate.Windows.Win32.VocomLocateWrapper;

namespace AdapterLocate.Windows.Models;

/// <summary>
/// Pack = 1 with a fixed Size must match the native record byte for byte. The field order and
/// SizeConst values set the offsets, so reordering or resizing a field shifts everything after it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = Length)]
public struct Multicast
{
    /// <summary>
    /// Record stride in the buffer that the library fills; it is also used to split that buffer
    /// into records.
    /// </summary>
    public const int Length = 551;

    /// <summary>
    /// Package size including dwSize
    /// </summary>
    private uint dwSize;

    //DeviceId

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    private byte[] szId;
    /// <summary>
    /// Fixed-width fields are zero-padded text. Trimming NULs and spaces gives the value, and an
    /// all-padding field becomes an empty string.
    /// </summary>
    public string Id => Utf8Encoding.GetString(szId).Trim(TrimChars);

    /// <summary>
    /// Protocol version
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    private byte[] szVersion;
    public string Version => Utf8Encoding.GetString(szVersion).Trim(TrimChars);

    /// <summary>
    /// Serial number - base 36
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
    private byte[] szSerialNumber;
    public string SerialNumber => Utf8Encoding.GetString(szSerialNumber).Trim(TrimChars);

    /// <summary>
    /// Update-Time in ms
    /// </summary>
    private uint dwUpdateFrequency;
    public uint UpdateFrequency => dwUpdateFrequency;

    /// <summary>
    /// Ip v4 enabled or disabled
    /// </summary>
    private byte ipv4Enabled;
    public bool IsIpv4Enabled => ipv4Enabled > 0;

    /// <summary>
    /// IpV4 Address
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] ipv4Address;
    public string Ipv4Address => Utf8Encoding.GetString(ipv4Address).Trim(TrimChars);

    /// <summary>
    /// Ip V6 enabled or disabled
    /// </summary>
    private byte ipv6Enabled;
    public bool IsIpv6Enabled => ipv6Enabled > 0;

    /// <summary>
    /// Ip v6 Address
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
    private byte[] ipv6Address;
    public string Ipv6Address => Utf8Encoding.GetString(ipv6Address).Trim(TrimChars);

    /// <summary>
    /// IpV6 Interface index
    /// </summary>
    private uint ipv6InterfaceIndex;
    public uint Ipv6InterfaceIndex => ipv6InterfaceIndex;

    /// <summary>
    /// Paired Tester ID
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
    private byte[] aPairedTester;
    public string PairedTester => Utf8Encoding.GetString(aPairedTester).Trim(TrimChars);

    /// <summary>
    /// Paired Tester ID - Is Paired with a Tester
    /// Value: 0 = no pairing
    /// Value: > 0 = PairSessionID is set
    /// </summary>
    private byte uIsPaired;
    public byte IsPaired => uIsPaired;

    //KL15Status

    /// <summary>
    /// KL15 status
    /// Value: 0 = Off
    /// Value: > 0 = On
    /// </summary>
    private byte uKl15;
    public byte Kl15 => uKl15;

    //KL30Status

    /// <summary>
    /// KL30 status
    /// Value: 0 = Off
    /// Value: > 0 = On
    /// </summary>
    private byte uKl30;
    public byte Kl30 => uKl30;

    /// <summary>
    /// Data Time
    /// StartTime
    /// Sec. since 01.01.1970 00:00:00
    /// </summary>
    private uint dwDateTime;
    /// <summary>
    /// A count of seconds from 1970 with DateTimeKind Unspecified. For example, 86400 gives
    /// 1970-01-02 00:00:00.
    /// </summary>
    public DateTime DateTime => UnixTimeBase.AddSeconds(dwDateTime);

    /// <summary>
    /// DeviceName
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
    private byte[] aDeviceName;
    public string DeviceName => Utf8Encoding.GetString(aDeviceName).Trim(TrimChars);

    //DeviceIdentifier

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] aDeviceId;
    public string DeviceId => Utf8Encoding.GetString(aDeviceId).Trim(TrimChars);

    /// <summary>
    /// DeviceVariant (DoIP=1, Option=2, Legacy=3, Basic=4)
    /// </summary>
    private byte uDeviceVariant;
    public byte DeviceVariant => uDeviceVariant;

    /// <summary>
    /// DeviceStatus (Idle, Busy, Standby, Wakeup, UpdatingBootImage, UpdatingAppImage)
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szDeviceStatus;
    public string DeviceStatus => Utf8Encoding.GetString(szDeviceStatus).Trim(TrimChars);

    /// <summary>
    /// ConnectionTyp (USB, WLAN, Ethernet)
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szConnectionType;
    public string ConnectionType => Utf8Encoding.GetString(szConnectionType).Trim(TrimChars);

    /// <summary>
    /// WlanSignalStrength
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szWlanSignalStrength;
    public string WlanSignalStrength => Utf8Encoding.GetString(szWlanSignalStrength).Trim(TrimChars);

    /// <summary>
    /// Package version that is loaded
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szPackageVersion;
    public string PackageVersion => Utf8Encoding.GetString(szPackageVersion).Trim(TrimChars);

    /// <summary>
    /// Package date that is loaded
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szPackageDate;
    public string PackageDate => Utf8Encoding.GetString(szPackageDate).Trim(TrimChars);

    /// <summary>
    /// VersionBootimage
    /// New bootimage version that is loaded
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szVersionBootimage;
    public string VersionBootimage => Utf8Encoding.GetString(szVersionBootimage).Trim(TrimChars);

    /// <summary>
    /// VersionAppimage
    /// New AppImage version that is loaded
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    private byte[] szVersionAppimage;
    public string VersionAppimage => Utf8Encoding.GetString(szVersionAppimage).Trim(TrimChars);

    /// <summary>
    /// flag whether Bootimage is transferred (DeviceStatus is automatically switched to Busy)
    /// Value: 0 = no boot imager transferred
    /// Value: > 0 = boot image transferred
    /// </summary>
    private byte uUpdateStatusBoot;
    public byte UpdateStatusBoot => uUpdateStatusBoot;

    /// <summary>
    /// flag whether AppImage is transferred (DeviceStatus is automatically switched to Busy)
    /// Value: 0 = no AppImage transferred
    /// Value: > 0 = AppImage transferred
    /// </summary>
    private byte uUpdateStatusApp;
    public byte UpdateStatusApp => uUpdateStatusApp;

    /// <summary>
    /// which boot image is running (backup or current)
    /// Value: 0 = Backup is running
    /// Value: > 0 = Current ist running
    /// </summary>
    private byte uCurrentImageBoot;
    public byte CurrentImageBoot => uCurrentImageBoot;

    /// <summary>
    /// which App image is running (backup or current)
    /// Value: 0 = Backup is running
    /// Value: > 0 = Current ist running
    /// </summary>
    private byte uCurrentImageApp;
    public byte CurrentImageApp => uCurrentImageApp;

    /// <summary>
    /// Hardware version CPU
    /// free hardware version information
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] szHWVerCPU;
    public string HWVerCPU => Utf8Encoding.GetString(szHWVerCPU).Trim(TrimChars);

    /// <summary>
    /// Hardware version vehicle adapter
    /// free hardware version information
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] szHWVerVehicle;
    public string HWVerVehicle => Utf8Encoding.GetString(szHWVerVehicle).Trim(TrimChars);

    /// <summary>
    /// Hardware version VOCOM 2
    /// free hardware version information
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    private byte[] szHWVerProduct;
    public string HWVerProduct => Utf8Encoding.GetString(szHWVerProduct).Trim(TrimChars);

    /// <summary>
    /// WLAN-MAC address
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
    private byte[] szWlanMac;
    public string WlanMac => Utf8Encoding.GetString(szWlanMac).Trim(TrimChars);

    private static readonly Encoding Utf8Encoding = Encoding.UTF8;
    /// <summary>
    /// The epoch is created without a kind, so the times that come from it carry no time zone.
    /// </summary>
    private static readonly DateTime UnixTimeBase = new(1970, 1, 1);

    private static readonly char[] TrimChars = ['\0', ' '];
}
