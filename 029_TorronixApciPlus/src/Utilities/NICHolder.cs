using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Wraps one interface and the single address chosen for the requested IP version; a mask is
/// captured only for IPv4.
/// </summary>
internal class NicHolder
{
    private readonly IPAddress ip;
    private readonly IPAddress ipv4Mask;

    public NicHolder(NetworkInterface nic, IpVersion ipVersion)
    {
        Nic = nic;

        var unicastAddresses = nic.GetIPProperties().UnicastAddresses;

        if (ipVersion == IpVersion.V6)
        {
            ip = ResolveIpv6Address(unicastAddresses);
        }
        else
        {
            // Takes the first IPv4 address in OS order; an interface without one leaves ip and
            // ipv4Mask null.
            var ipInfo = unicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);

            ip = ipInfo?.Address;
            ipv4Mask = ipInfo?.IPv4Mask;
        }
    }

    /// <summary>
    /// Pick the best IPv6 address from an interface's unicast addresses.
    ///
    /// Preference order (highest to lowest) among non-link-local, non-site-local,
    /// non-Teredo, non-loopback addresses:
    ///   1. LinkLayerAddress suffix (EUI-64 derived; deterministic across reboots)
    ///   2. Whatever the OS reports as the first IPv6 address on the interface
    ///   3. Random suffix (privacy-extension address; rotates periodically)
    ///
    /// Without this ordering, a NIC that fails before managed code reads its
    /// addresses can return a random privacy-extension address that rotates on
    /// restart, breaking discovery on a "stable" adapter index.
    /// </summary>
    private static IPAddress ResolveIpv6Address(IEnumerable<UnicastIPAddressInformation> unicastAddresses)
    {
        var v6Addresses = unicastAddresses
            .Where(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6)
            .ToList();

        // SuffixOrigin is read only on Windows; elsewhere every address is tagged Other and the
        // stable-suffix preference is switched off.
        var addressInfos = OperatingSystem.IsWindows()
            ? BuildWindowsAddressInfos(v6Addresses)
            : v6Addresses.Select(a => new Ipv6AddressInfo(a.Address, SuffixOrigin.Other)).ToList();

        return SelectIpv6Address(addressInfos, OperatingSystem.IsWindows());
    }

    /// <summary>
    /// Builds Ipv6AddressInfo entries from Windows UnicastIPAddressInformation,
    /// which exposes SuffixOrigin. Isolated so the net472 (Framework) build
    /// doesn't reference a Windows-implemented property and produce warnings.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static System.Collections.Generic.List<Ipv6AddressInfo> BuildWindowsAddressInfos(
        System.Collections.Generic.IEnumerable<UnicastIPAddressInformation> v6Addresses)
    {
        return v6Addresses.Select(a => new Ipv6AddressInfo(a.Address, a.SuffixOrigin)).ToList();
    }

    /// <summary>
    /// Selection logic, split out from ResolveIpv6Address so it can be unit-tested
    /// without depending on the platform's UnicastAddresses reporting.
    /// </summary>
    internal static IPAddress SelectIpv6Address(
        IReadOnlyList<Ipv6AddressInfo> addresses, bool preferStableSuffix)
    {
        // These four kinds of address can still be returned, but only through the last fallback
        // below.
        var candidates = addresses.Where(a =>
            !a.Address.IsIPv6LinkLocal &&
            !a.Address.IsIPv6SiteLocal &&
            !a.Address.IsIPv6Teredo &&
            !IPAddress.IsLoopback(a.Address)).ToList();

        if (preferStableSuffix)
        {
            // An address with a LinkLayerAddress suffix wins, then any non-Random one; privacy
            // addresses are left to the fallback.
            var preferred =
                candidates.Where(a => a.SuffixOrigin == SuffixOrigin.LinkLayerAddress).Select(a => a.Address).FirstOrDefault()
                ?? candidates.Where(a => a.SuffixOrigin != SuffixOrigin.Random).Select(a => a.Address).FirstOrDefault();

            if (preferred is not null)
            {
                return preferred;
            }
        }

        // Fallback: the first candidate, else the first unfiltered address, even link-local; null
        // only when the interface has no IPv6 address.
        return candidates.Select(a => a.Address).FirstOrDefault()
               ?? addresses.Select(a => a.Address).FirstOrDefault();
    }

    public IPAddress LocalBroadCastAddress
    {
        get
        {
            var ipAddrBytes = ip?.GetAddressBytes();
            var maskAddrBytes = ipv4Mask?.GetAddressBytes();

            // IPv6 holders never set a mask, so they, like interfaces without IPv4, get
            // 255.255.255.255.
            if ((ipAddrBytes != null) && (maskAddrBytes != null))
            {
                for (var i = 0; i < 4; i++)
                {
                    ipAddrBytes[i] = (byte) ((ipAddrBytes[i] | (maskAddrBytes[i] ^ 0xFF)) & 0xFF);
                }

                return new IPAddress(ipAddrBytes);
            }

            return IPAddress.Broadcast;
        }
    }

    public NetworkInterface Nic { get; }

    public IPAddress Ip => ip;

    public override string ToString()
    {
        var ipString = Ip == null ? "no IP" : Ip.ToString();
        // The address is left-aligned in 30 columns so that listed interfaces line up.
        return $"{ipString,-30}{Nic.Description}";
    }
}
