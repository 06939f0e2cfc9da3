// The SOVD stand-in's mDNS announcement (see Program.cs): _sovd._tcp.local with the identification as the instance,
// the server's port and address, and the TXT keys accessurl, identification, vin and chassisid that AdapterLocate.Windows' SovdLocate
// reads, answered through Makaretu.Dns.Multicast as the program listens with it. It uses loopback interfaces only,
// so it is heard inside a network namespace of its own where loopback is the one interface (README) and sends
// nothing elsewhere. Disposing the result ends the announcement.
using System.Net;
using System.Net.NetworkInformation;
using Makaretu.Dns;

public static class SovdMdns
{
    public static IDisposable Announce(IPAddress address, int port, string accessUrl, string identification, string vin, string chassisId)
    {
        var mdns = new MulticastService(nics => nics.Where(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Loopback));
        var discovery = new ServiceDiscovery(mdns);
        var profile = new ServiceProfile(identification, "_sovd._tcp", (ushort)port, [address]);
        profile.AddProperty("accessurl", accessUrl);
        profile.AddProperty("identification", identification);
        profile.AddProperty("vin", vin);
        profile.AddProperty("chassisid", chassisId);
        discovery.Advertise(profile);
        mdns.Start();
        return new Announcement(discovery, mdns);
    }

    private sealed record Announcement(ServiceDiscovery Discovery, MulticastService Mdns) : IDisposable
    {
        public void Dispose()
        {
            Discovery.Dispose();
            Mdns.Dispose();
        }
    }
}
