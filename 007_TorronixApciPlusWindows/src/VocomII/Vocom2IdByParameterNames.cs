/*
 * Holds four constant parameter names for identifying a VocomII device: serial number, IPv4
 * address, IPv6 address and device name.
 */
namespace Torronix.ApciPlus.Windows.VocomII
{
    internal static class Vocom2IdByParameterNames
    {
        public const string SerialNo = "SerialNumber";
        public const string Ipv4Addr = "IPv4Addr";
        public const string Ipv6Addr = "IPv6Addr";
        public const string DeviceName = "DeviceName";
    }
}
