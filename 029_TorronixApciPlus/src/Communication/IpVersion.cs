/*
 * IP version selector, either IPv4 or IPv6.
 */
namespace Torronix.ApciPlus.Communication
{
    public enum IpVersion
    {
        V4,
        V6
    }
}
