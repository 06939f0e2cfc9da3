using System.Runtime.InteropServices;
using System.Text;

namespace Torronix.ApciPlus.Windows.VocomII.LocateDllApi
{
    /// <summary>
    /// Records that VocomLocate.dll and the VocomII driver write. MULTICAST has the same packed
    /// 551-byte layout as AdapterLocate.Windows.Models.Multicast.
    /// </summary>
    public static class Structures
    {
        /// <summary>
        /// The declared fields total 331 bytes. Size pads each record to 551, the stride at which
        /// GetDeviceList reads records from the driver's buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = Length)]
        public struct MULTICAST
        {
            /// <summary>
            /// Used both as the record stride and to size the device list buffer, so it must match
            /// the driver's record size.
            /// </summary>
            public const int Length = 551;

            private uint dwSize;
            /// <summary>
            /// On default(MULTICAST) these arrays are null, and Text then returns an empty string.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] private byte[] szId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] private byte[] szVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)] private byte[] szSerialNumber;
            private uint dwUpdateFrequency;
            private byte ipv4Enabled;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] private byte[] ipv4Address;
            private byte ipv6Enabled;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)] private byte[] ipv6Address;
            private uint ipv6InterfaceIndex;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)] private byte[] aPairedTester;
            private byte uIsPaired;
            private byte uKl15;
            private byte uKl30;
            private uint dwDateTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)] private byte[] aDeviceName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)] private byte[] aDeviceId;
            private byte uDeviceVariant;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)] private byte[] szDeviceStatus;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)] private byte[] szConnectionType;

            /// <summary>Device id text.</summary>
            public string specificId => Text(szId);

            /// <summary>Serial number, base 36.</summary>
            public string serialNummber => Text(szSerialNumber);

            public byte IPv4Enable => ipv4Enabled;

            public string IPv4Address => Text(ipv4Address);

            public byte IPv6Enable => ipv6Enabled;

            public string IPv6Address => Text(ipv6Address);

            public string DeviceName => Text(aDeviceName);

            public byte DeviceVariant => uDeviceVariant;

            public string DeviceStatus => Text(szDeviceStatus);

            public string ConnectionType => Text(szConnectionType);

            /// <summary>
            /// Fixed-width fields are zero-padded text; NULs and spaces at the ends are trimmed.
            /// </summary>
            private static string Text(byte[] field) => field == null ? string.Empty : Encoding.UTF8.GetString(field).Trim('\0', ' ');
        }
    }
}
