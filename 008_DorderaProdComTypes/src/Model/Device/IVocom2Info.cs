using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An interface for information related to a specific Vocom 2 adapter.
/// </summary>
public interface IVocom2Info : IAdapterInfo, IEquatable<IVocom2Info>
{
    /// <summary>
    ///     Gets the connection type used by the adapter to connect to a vehicle.
    /// </summary>
    Vocom2ConnectionType ConnectionType { get; }

    /// <summary>
    ///     Gets the device ID that is used to identify the connection.
    /// </summary>
    int DeviceId { get; }

    /// <summary>
    ///     Gets the name of the device.
    /// </summary>
    string DeviceName { get; }

    /// <summary>
    ///     Gets the current status of the adapter.
    /// </summary>
    VocomStatus DeviceStatus { get; }

    /// <summary>
    ///     Gets the variant of the device.
    /// </summary>
    Vocom2Type DeviceVariant { get; }

    /// <summary>
    ///     Gets the IP address of the adapter.
    /// </summary>
    string IpAddress { get; }

    /// <summary>
    ///     Gets the current firmware package version of the adapter.
    /// </summary>
    string PackageVersion { get; }

    /// <summary>
    ///     Gets the serial number of the adapter.
    /// </summary>
    string SerialNumber { get; }

    /// <summary>
    ///     Gets the serial number of the inviting device to which this device is paired.
    /// </summary>
    string PairedTester { get; }

    /// <summary>
    ///     Gets the name of the key used for pairing.
    /// </summary>
    string PairingKey { get; }

    /// <summary>
    ///     Gets the Kl15 status.
    /// </summary>
    bool Kl15 { get; }

    /// <summary>
    ///     Gets the KL30 status.
    /// </summary>
    bool Kl30 { get; }

    /// <summary>
    ///     Gets the current date and time in format "YYYY-MM-DD hh:mm:ss (UTC)".
    /// </summary>
    string DateTime { get; }

    /// <summary>
    ///     Gets current RSSI use to connect to the vehicle in dBm.
    /// </summary>
    int WlanSignalStrength { get; }

    /// <summary>
    ///     Gets the IPv4 address.
    /// </summary>
    string IPv4 { get; }

    /// <summary>
    ///     Gets the IPv6 address.
    /// </summary>
    string IPv6 { get; }

    /// <summary>
    ///     Gets the package date as "YYYYMMDD" for vocom2.
    /// </summary>
    string PackageDate { get; }

    /// <summary>
    ///     Gets boot image version.
    /// </summary>
    string VersionBootImage { get; }

    /// <summary>
    ///     Gets application image version.
    /// </summary>
    string VersionAppImage { get; }

    /// <summary>
    ///     Gets image update status of boot partition.
    /// </summary>
    bool UpdateStatusBoot { get; }

    /// <summary>
    ///     Gets image update status of running application partition.
    /// </summary>
    bool UpdateStatusApp { get; }

    /// <summary>
    ///     Gets status if the current running partition is the boot partition.
    /// </summary>
    bool CurrentImageBoot { get; }

    /// <summary>
    ///     Gets status if the current running partition is the application partition.
    /// </summary>
    bool CurrentImageApp { get; }

    /// <summary>
    ///     Gets WLAN MAC address.
    /// </summary>
    string WlanMac { get; }

    /// <summary>
    ///     Gets CPU board variant.
    /// </summary>
    string HwVerCPU { get; }

    /// <summary>
    ///     Gets vehicle board variant.
    /// </summary>
    string HwVerVehicle { get; }

    /// <summary>
    ///     Gets product board variant.
    /// </summary>
    string HwVerProduct { get; }

    /// <summary>
    ///     Gets the update frequency.
    /// </summary>
    int UpdateFrequency { get; }

    /// <summary>
    ///     Gets the KL30 in millivolt.
    /// </summary>
    int KL30mV { get; }

    /// <summary>
    ///     Gets the OBD8 status.
    /// </summary>
    int OBD8 { get; }

    /// <summary>
    ///     Gets the temperature.
    /// </summary>
    int Temp { get; }

    /// <summary>
    ///     Gets a value indicating whether the key is on.
    /// </summary>
    bool KeyOn { get; }

    /// <summary>
    ///     Gets a value indicating whether Kl30 is on.
    /// </summary>
    bool KL30On { get; }

    /// <summary>
    ///     Gets the first digital input.
    /// </summary>
    int DigIn1 { get; }

    /// <summary>
    ///     Gets the second digital input.
    /// </summary>
    int DigIn2 { get; }

    /// <summary>
    ///     Gets the third digital input.
    /// </summary>
    int DigIn3 { get; }

    /// <summary>
    ///     Gets the EOL status.
    /// </summary>
    int EOL { get; }

    /// <summary>
    ///     Gets the DoIP status.
    /// </summary>
    int DoipState { get; }

    /// <summary>
    ///     Gets the current date and time of last update time "YYYY-MM-DD hh:mm:ss (UTC)".
    /// </summary>
    string Time { get; }

    /// <summary>
    ///     Gets the last K-line communication time as a timestamp   "YYYY-MM-DD hh:mm::ss (UTC)".
    /// </summary>
    string SF2Time { get; }

    /// <summary>
    ///     Gets a value indicating whether the smart cable is present.
    /// </summary>
    bool IsSmartCablePresent { get; }

    /// <summary>
    ///     Gets the smart cable software version.
    /// </summary>
    string SmartCableSoftwareVersion { get; }

    /// <summary>
    ///     Gets the smart cable hardware revision.
    /// </summary>
    string SmartCableHardwareRevision { get; }

    /// <summary>
    ///     Gets the smart cable serial number.
    /// </summary>
    string SmartCableSerialNumber { get; }

    /// <summary>
    ///     Gets the smart cable production date.
    /// </summary>
    string SmartCableProductionDate { get; }

    /// <summary>
    ///     Gets the smart cable part number.
    /// </summary>
    string SmartCablePartNumber { get; }

    /// <summary>
    ///     Gets the cable SW version.
    /// </summary>
    string SF2SwInfo { get; }

    /// <summary>
    ///     Gets the cable version.
    /// </summary>
    string SF2Version { get; }

    /// <summary>
    ///     Gets the authentication method.
    /// </summary>
    AuthenticationMethod? AuthenticationMethod { get; }

    /// <summary>
    ///     Gets the FPGA version.
    /// </summary>
    string FPGAVersion { get; }

    /// <summary>
    ///     Gets the SSID.
    /// </summary>
    string SSID { get; }

    /// <summary>
    ///     Gets the wlan auth type.
    /// </summary>
    int WlanAuthType { get; }

    /// <summary>
    ///     Gets the wlan encryption type.
    /// </summary>
    int WlanEncrType { get; }
}
