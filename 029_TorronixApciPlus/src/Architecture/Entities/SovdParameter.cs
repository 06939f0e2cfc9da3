/*
 * Carries the service details of a host found through Zeroconf. The Map extension fills them in
 * from that host's service list, and these properties can be set only inside this assembly. Map
 * leaves the object unchanged unless the host lists a service whose key contains "_sovd".
 */
using System.Collections.Generic;
using Zeroconf;

namespace Torronix.ApciPlus.Architecture.Entities;

public class SovdParameters
{
    public string ServiceType { get; internal set; }
    public string PrimaryTransportProtocol { get; internal set; }
    public int Port { get; internal set; } 
    public int TimeToLive { get; internal set; }
    public string PhysicalId { get; internal set; }
    public string AccessUrl { get; internal set; }
    public string ChassisId { get; internal set; }
    public string VIN { get; internal set; }
    public string IpAddressV4 { get; internal set; }
    public string IpAddressV6 { get; internal set; }

}
internal static class SovdParameterExtension
{
    internal static void Map(this SovdParameters sovdParameters, IZeroconfHost host)
    {
        // Returns early, leaving every property at its earlier value, when there is no host or the
        // host lists no services.
        if (host == null || host.Services == null || host.Services.Count <= 0) 
        {
            return;
        }

        if (!host.Services.Keys.Any(x => x.Contains("_sovd", StringComparison.OrdinalIgnoreCase))) 
        {
            return;
        }

        // The check above accepts any "_sovd" key, but First needs a key containing "_sovd._tcp"
        // and throws if there is none.
        var services = host.Services.First(x => x.Key.Contains("_sovd._tcp", StringComparison.OrdinalIgnoreCase)).Value;
        sovdParameters.ServiceType = "sovd";
        sovdParameters.PrimaryTransportProtocol = "tcp";
        // Addresses are taken by position: the first is stored as IPv4 and the second as IPv6.
        // Either is null when the host lists fewer addresses.
        sovdParameters.IpAddressV4 = host.IPAddresses.ElementAtOrDefault(0);
        sovdParameters.IpAddressV6 = host.IPAddresses.ElementAtOrDefault(1);
        sovdParameters.Port = services.Port;
        sovdParameters.TimeToLive = services.Ttl;

        // Only the first property set is read, and any key missing from it leaves that property
        // null.
        if(services.Properties.Count > 0) 
        {
            var service = services.Properties[0];
            sovdParameters.PhysicalId = service.GetValueOrDefault("identification");
            sovdParameters.ChassisId = service.GetValueOrDefault("chassisid");
            sovdParameters.VIN = service.GetValueOrDefault("vin");
            sovdParameters.AccessUrl = service.GetValueOrDefault("accessurl");
        }
    }
}
