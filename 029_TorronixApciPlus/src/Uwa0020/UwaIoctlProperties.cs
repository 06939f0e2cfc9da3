/*
 * Holds property names as string constants in nested static classes, mostly one class per dotted
 * segment, so UwaIoctlProperties.Wlan.Radio.AdHoc.Ssid has the value Wlan.Radio.AdHoc.Ssid.
 * Because the values are const, they are compiled into callers and can serve as switch labels.
 * Several short names repeat in different classes, so the enclosing class is what tells them
 * apart. A caller receives the string value, not the member name.
 */
namespace Torronix.ApciPlus.Uwa0020;

// Ioctl Properties according to Uwa 0020 - Rev A02
internal static class UwaIoctlProperties
{
    /// <summary>
    /// Cable, Device.Hardware and Smartcable all define SerialNumber and PartNumber, and Cable and
    /// Device both define Nickname; qualify with the class to pick the right one.
    /// </summary>
    internal static class Cable
    {
        public const string SerialNumber = "Cable.SerialNumber";
        public const string PartNumber = "Cable.PartNumber";
        public const string Nickname = "Cable.Nickname";
    }

    internal static class Customer
    {
        public const string ClientIdentification = "Customer.ClientIdentification";
    }

    /// <summary>
    /// Here the member names do not mirror the strings exactly. CpuFrequency and Voltage map to a
    /// Device.Cpu segment that has no nested class, and NicknamePersistemt holds
    /// Device.NicknamePersistent.
    /// </summary>
    internal static class Device
    {
        public const string Temperature = "Device.Temperature";
        public const string Nickname = "Device.Nickname";
        public const string NicknamePersistemt = "Device.NicknamePersistent";
        public const string FaultCount = "Device.FaultCount";
        public const string CpuFrequency = "Device.Cpu.Frequency";
        public const string Voltage = "Device.Cpu.Voltage";
        /// <summary>
        /// Hardware and Software are nested under Device, so their strings begin with Device.
        /// </summary>
        internal static class Hardware
        {
            public const string SerialNumber = "Device.Hardware.SerialNumber";
            public const string ProductionDate = "Device.Hardware.ProductionDate";
            public const string PartNumber = "Device.Hardware.PartNumber";
        }

        internal static class Software
        {
            public const string BootVersion = "Device.Software.BootVersion";
            public const string MainApplicationVersion = "Device.Software.MainApplicationVersion";
        }
    }

    /// <summary>
    /// RS-232 names are split into configuration settings and status counters.
    /// </summary>
    internal static class Rs232
    {
        internal static class Config
        {
            public const string Baudrate = "Rs232.Config.Baudrate";
            public const string AckInterval = "Rs232.Config.AckInterval";
            public const string NoOfDataBits = "Rs232.Config.NoOfDataBits";
            public const string NoOfStopBits = "Rs232.Config.NoOfStopBits";
            public const string Parity = "Rs232.Config.Parity";
            public const string FlowControl = "Rs232.Config.FlowControl";
            public const string AckPhilosophy = "Rs232.Config.AckPhilosophy";
        }

        /// <summary>
        /// Status counters come in two mirrored sets, one for the device and one for the PC, with
        /// the same four member names in each.
        /// </summary>
        internal static class Status
        {
            /// <summary>
            /// This nested Device hides the top-level Device class inside Rs232.Status, so code
            /// written here must use UwaIoctlProperties.Device to reach the outer constants.
            /// </summary>
            internal static class Device
            {
                public const string TxPacketCount = "Rs232.Status.Device.TxPacketCount";
                public const string RxPacketCount = "Rs232.Status.Device.RxPacketCount";
                public const string TxErrorCount = "Rs232.Status.Device.TxErrorCount";
                public const string RxErrorCount = "Rs232.Status.Device.RxErrorCount";
            }

            internal static class Pc
            {
                public const string TxPacketCount = "Rs232.Status.Pc.TxPacketCount";
                public const string RxPacketCount = "Rs232.Status.Pc.RxPacketCount";
                public const string TxErrorCount = "Rs232.Status.Pc.TxErrorCount";
                public const string RxErrorCount = "Rs232.Status.Pc.RxErrorCount";
            }
        }
    }

    internal static class SdCard
    {
        public const string Identification = "SdCard.Identification";
        public const string Size = "SdCard.Size";
    }

    /// <summary>
    /// Smartcable repeats the version, serial number, production date and part-number names also
    /// found under Device.
    /// </summary>
    internal static class Smartcable
    {
        public const string Present = "Smartcable.Present";
        public const string BootVersion = "Smartcable.BootVersion";
        public const string SoftwareVersion = "Smartcable.SoftwareVersion";
        public const string HardwareRevision = "Smartcable.HardwareRevision";
        public const string SerialNumber = "Smartcable.SerialNumber";
        public const string ProductionDate = "Smartcable.ProductionDate";
        public const string PartNumber = "Smartcable.PartNumber";
    }

    /// <summary>
    /// Wlan mixes public and internal nested classes, but all of them are internal in effect
    /// because the outermost class is internal.
    /// </summary>
    internal static class Wlan
    {
        public const string Mode = "Wlan.Mode";
        public const string KeepRunning = "Wlan.KeepRunning";
        public static class Broadcast
        {
            public const string Enable = "Wlan.Broadcast.Enable";
        }

        /// <summary>
        /// Radio holds settings shared by both modes, plus AdHoc and Infrastructure subclasses with
        /// identical member names.
        /// </summary>
        public static class Radio
        {
            public const string MacAddress = "Wlan.Radio.MacAddress";
            public const string SignalStrength = "Wlan.Radio.SignalStrength";
            public const string NoiseFloor = "Wlan.Radio.NoiseFloor";
            public const string DataRate = "Wlan.Radio.DataRate";
            public const string DataRateBitmap = "Wlan.Radio.DataRateBitmap";
            public const string CtsToSelfEnable = "Wlan.Radio.CtsToSelfEnable";

            /// <summary>
            /// AdHoc and Infrastructure here define Channel, NodeType and Ssid. The same pair of
            /// class names appears again under TcpIp, so the parent class decides which one is
            /// meant.
            /// </summary>
            public static class AdHoc
            {
                public const string Channel = "Wlan.Radio.AdHoc.Channel";
                public const string NodeType = "Wlan.Radio.AdHoc.NodeType";
                public const string Ssid = "Wlan.Radio.AdHoc.Ssid";
            }

            public static class Infrastructure
            {
                public const string Channel = "Wlan.Radio.Infrastructure.Channel";
                public const string NodeType = "Wlan.Radio.Infrastructure.NodeType";
                public const string Ssid = "Wlan.Radio.Infrastructure.Ssid";
            }
        }

        /// <summary>
        /// Roaming groups its enable flag with three Rssi-named settings.
        /// </summary>
        internal static class Roaming
        {
            public const string Enable = "Wlan.Roaming.Enable";
            public const string RssiStartScanning = "Wlan.Roaming.RssiStartScanning";
            public const string RssiStopScanning = "Wlan.Roaming.RssiStopScanning";
            public const string RssiMinimumGain = "Wlan.Roaming.RssiMinimumGain";
        }

        /// <summary>
        /// Security covers credentials, the authentication and encryption methods, certificate
        /// data, and a nested Wep class with an active-key selector and four keys.
        /// </summary>
        internal static class Security
        {
            public const string Username = "Wlan.Security.Username";
            public const string Password = "Wlan.Security.Password";
            public const string AuthenticationMethod = "Wlan.Security.AuthenticationMethod";
            public const string EncryptionMethod = "Wlan.Security.EncryptionMethod";
            public const string Certificate = "Wlan.Security.Certificate";
            public const string PreSharedKey = "Wlan.Security.PreSharedKey";
            public const string CertificatePassphrase = "Wlan.Security.CertificatePassphrase";
            public const string CertificatePassphraseEnable = "Wlan.Security.CertificatePassphraseEnable";

            internal static class Wep
            {
                public const string ActiveKey = "Wlan.Security.Wep.ActiveKey";
                public const string Key1 = "Wlan.Security.Wep.Key1";
                public const string Key2 = "Wlan.Security.Wep.Key2";
                public const string Key3 = "Wlan.Security.Wep.Key3";
                public const string Key4 = "Wlan.Security.Wep.Key4";
            }
        }

        /// <summary>
        /// TcpIp mirrors the AdHoc and Infrastructure split, with the same four address settings in
        /// each.
        /// </summary>
        public static class TcpIp
        {
            public static class AdHoc
            {
                public const string DhcpEnable = "Wlan.TcpIp.AdHoc.DhcpEnable";
                public const string IpNumber = "Wlan.TcpIp.AdHoc.IpNumber";
                public const string IpSubnetMask = "Wlan.TcpIp.AdHoc.IpSubnetMask";
                public const string RouterIpNumber = "Wlan.TcpIp.AdHoc.RouterIpNumber";
            }

            public static class Infrastructure
            {
                public const string DhcpEnable = "Wlan.TcpIp.Infrastructure.DhcpEnable";
                public const string IpNumber = "Wlan.TcpIp.Infrastructure.IpNumber";
                public const string IpSubnetMask = "Wlan.TcpIp.Infrastructure.IpSubnetMask";
                public const string RouterIpNumber = "Wlan.TcpIp.Infrastructure.RouterIpNumber";
            }
        }
    }
}
