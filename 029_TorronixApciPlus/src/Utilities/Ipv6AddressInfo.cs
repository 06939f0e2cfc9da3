/*
 * Immutable pair of an IP address and the SuffixOrigin value that describes how the address suffix
 * was assigned.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace Torronix.ApciPlus.Utilities;

internal readonly struct Ipv6AddressInfo
{
    public Ipv6AddressInfo(IPAddress address, SuffixOrigin suffixOrigin)
    {
        Address = address;
        SuffixOrigin = suffixOrigin;
    }

    public IPAddress Address { get; }

    public SuffixOrigin SuffixOrigin { get; }
}
