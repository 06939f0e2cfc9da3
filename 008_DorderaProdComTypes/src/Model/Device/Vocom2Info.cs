#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the information of a located Vocom2 adapter.
    /// </summary>
    public class Vocom2Info : ValueObjectBase<Vocom2Info, IVocom2Info, IAdapterInfo>, IVocom2Info
    {
        /// <summary>
        /// Fixed by the class, so this info always reports Vocom2.
        /// </summary>
        public AdapterType AdapterType => AdapterType.Vocom2;

        public bool IsDoipSupported { get; set; }

        public Vocom2ConnectionType ConnectionType { get; set; }

        public int DeviceId { get; set; }

        /// <summary>
        /// The strings below stay null until assigned, although declared non-nullable; null! only
        /// silences the compiler warning.
        /// </summary>
        public string DeviceName { get; set; } = null!;

        public VocomStatus DeviceStatus { get; set; }

        /// <summary>
        /// The same Vocom2Type enum as Vocom2Adapter.Type.
        /// </summary>
        public Vocom2Type DeviceVariant { get; set; }

        public string IpAddress { get; set; } = null!;

        public string PackageVersion { get; set; } = null!;

        public string SerialNumber { get; set; } = null!;

        public string PairedTester { get; set; } = null!;

        public string PairingKey { get; set; } = null!;

        public bool Kl15 { get; set; }

        public bool Kl30 { get; set; }

        /// <summary>
        /// Held as a string and not parsed. The property name matches System.DateTime, so inside
        /// this class the bare name also refers to this property.
        /// </summary>
        public string DateTime { get; set; } = null!;

        public int WlanSignalStrength { get; set; }

        public string IPv4 { get; set; } = null!;

        public string IPv6 { get; set; } = null!;

        public string PackageDate { get; set; } = null!;

        public string VersionBootImage { get; set; } = null!;

        public string VersionAppImage { get; set; } = null!;

        public bool UpdateStatusBoot { get; set; }

        public bool UpdateStatusApp { get; set; }

        public bool CurrentImageBoot { get; set; }

        public bool CurrentImageApp { get; set; }

        public string WlanMac { get; set; } = null!;

        public string HwVerCPU { get; set; } = null!;

        public string HwVerVehicle { get; set; } = null!;

        public string HwVerProduct { get; set; } = null!;

        public int UpdateFrequency { get; set; }

        public int KL30mV { get; set; }

        public int OBD8 { get; set; }

        public int Temp { get; set; }

        public bool KeyOn { get; set; }

        public bool KL30On { get; set; }

        public int DigIn1 { get; set; }

        public int DigIn2 { get; set; }

        public int DigIn3 { get; set; }

        public int EOL { get; set; }

        public int DoipState { get; set; }

        public string Time { get; set; } = null!;

        public string SF2Time { get; set; } = null!;

        public bool IsSmartCablePresent { get; set; }

        public string SmartCableSoftwareVersion { get; set; } = null!;

        public string SmartCableHardwareRevision { get; set; } = null!;

        public string SmartCableSerialNumber { get; set; } = null!;

        public string SmartCableProductionDate { get; set; } = null!;

        public string SmartCablePartNumber { get; set; } = null!;

        public string SF2SwInfo { get; set; } = null!;

        public string SF2Version { get; set; } = null!;

        /// <summary>
        /// Nullable, unlike Vocom2Adapter.AuthenticationMethod, so a method that was never set
        /// stays null rather than becoming the enum's default.
        /// </summary>
        public AuthenticationMethod? AuthenticationMethod { get; set; }

        public string FPGAVersion { get; set; } = null!;

        public string SSID { get; set; } = null!;

        public int WlanAuthType { get; set; }

        public int WlanEncrType { get; set; }
    }
}
