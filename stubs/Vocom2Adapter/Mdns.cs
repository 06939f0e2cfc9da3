// The adapter stand-in's mDNS announcement (see Program.cs): _rp1210._tcp.local with the adapter's name as the
// instance, the RP1210 port and its address, answered through Makaretu.Dns.Multicast as the program's
// AdapterLocate.Windows TgwLocate asks. It uses loopback interfaces only, so it is heard inside a network namespace of its own where
// loopback is the one interface (README) and sends nothing elsewhere.
using System.Net;
using System.Net.NetworkInformation;
using System.Text.Json.Nodes;
using Makaretu.Dns;

namespace Vocom2Adapter;

public static partial class Program
{
    private static MulticastService? mdns;

    static partial void StartMdns(IPAddress address, JsonObject vehicle)
    {
        mdns = new MulticastService(nics => nics.Where(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Loopback));
        new ServiceDiscovery(mdns).Advertise(new ServiceProfile((string)vehicle["adapter"]!["name"]!, "_rp1210._tcp", 27015, [address]));
        mdns.Start();
    }
}
