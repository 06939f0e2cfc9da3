// Stand-in for the Zeroconf package, which is not served: the members that Torronix.ApciPlus's SOVD discovery
// calls (ZeroconfResolver.ResolveAsync, IZeroconfHost, IService). It browses a DNS-SD service type
// over mDNS with Makaretu.Dns.Multicast and builds one host per responding address from the PTR,
// SRV, TXT and A/AAAA records of the answers.
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Makaretu.Dns;

namespace Zeroconf;

public interface IService
{
    string Name { get; }
    int Port { get; }
    int Ttl { get; }
    /// <summary>One dictionary per TXT record, "key=value" strings split at the first '='.</summary>
    IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; }
}

public interface IZeroconfHost
{
    string DisplayName { get; }
    string Id { get; }
    /// <summary>IPv4 addresses first, then IPv6.</summary>
    IReadOnlyList<string> IPAddresses { get; }
    /// <summary>Services keyed by their instance name, e.g. "unit._sovd._tcp.local".</summary>
    IReadOnlyDictionary<string, IService> Services { get; }
}

internal sealed class Service : IService
{
    public string Name { get; init; } = "";
    public int Port { get; init; }
    public int Ttl { get; init; }
    public IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; init; } = [];
}

internal sealed class ZeroconfHost : IZeroconfHost
{
    public string DisplayName { get; init; } = "";
    public string Id { get; init; } = "";
    public IReadOnlyList<string> IPAddresses { get; init; } = [];
    public IReadOnlyDictionary<string, IService> Services { get; init; } = new Dictionary<string, IService>();
}

public static class ZeroconfResolver
{
    private static readonly TimeSpan DefaultScanTime = TimeSpan.FromSeconds(2);

    /// <summary>
    /// Sends a PTR query for <paramref name="protocol"/> and collects the answers for
    /// <paramref name="scanTime"/> (2 s when default). The query is repeated up to
    /// <paramref name="retries"/> times, <paramref name="retryDelayMilliseconds"/> apart, while
    /// nothing has answered. <paramref name="callback"/> is called once per new host.
    /// </summary>
    public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(
        string protocol,
        TimeSpan scanTime = default,
        int retries = 2,
        int retryDelayMilliseconds = 2000,
        Action<IZeroconfHost>? callback = null,
        CancellationToken cancellationToken = default,
        IEnumerable<NetworkInterface>? netInterfacesToSendRequestOn = null)
    {
        ArgumentNullException.ThrowIfNull(protocol);
        if (scanTime == default)
            scanTime = DefaultScanTime;

        var hosts = new Dictionary<string, IZeroconfHost>();
        var ids = netInterfacesToSendRequestOn?.Select(n => n.Id).ToHashSet();
        using var mdns = new MulticastService(ids == null ? null : nics => nics.Where(n => ids.Contains(n.Id)));
        mdns.AnswerReceived += (_, e) =>
        {
            var host = ToHost(protocol, e.Message, e.RemoteEndPoint);
            if (host == null)
                return;
            lock (hosts)
            {
                if (!hosts.TryAdd(host.Id, host))
                    return;
            }
            callback?.Invoke(host);
        };

        mdns.Start();
        try
        {
            for (int attempt = 0; attempt <= retries; attempt++)
            {
                if (attempt > 0)
                    await Task.Delay(retryDelayMilliseconds, cancellationToken).ConfigureAwait(false);
                mdns.SendQuery(protocol, DnsClass.IN, DnsType.PTR);
                await Task.Delay(scanTime, cancellationToken).ConfigureAwait(false);
                lock (hosts)
                {
                    if (hosts.Count > 0)
                        break;
                }
            }
        }
        finally
        {
            mdns.Stop();
        }

        lock (hosts)
        {
            return hosts.Values.ToList();
        }
    }

    /// <summary>
    /// Builds the host of one mDNS response, or null when it names no instance of the protocol.
    /// </summary>
    internal static IZeroconfHost? ToHost(string protocol, Message message, IPEndPoint? remote)
    {
        var records = message.Answers.Concat(message.AdditionalRecords).ToList();
        DomainName serviceType = protocol;
        var instances = records.OfType<PTRRecord>()
            .Where(p => p.Name.Equals(serviceType))
            .Select(p => p.DomainName)
            .Distinct()
            .ToList();
        if (instances.Count == 0)
            return null;

        var services = new Dictionary<string, IService>(StringComparer.OrdinalIgnoreCase);
        foreach (var instance in instances)
        {
            var srv = records.OfType<SRVRecord>().FirstOrDefault(r => r.Name.Equals(instance));
            var txts = records.OfType<TXTRecord>().Where(r => r.Name.Equals(instance))
                .Select(r => (IReadOnlyDictionary<string, string>)ToProperties(r.Strings))
                .ToList();
            services[instance.ToString()] = new Service
            {
                Name = instance.ToString(),
                Port = srv?.Port ?? 0,
                Ttl = (int)(srv?.TTL ?? TimeSpan.Zero).TotalSeconds,
                Properties = txts,
            };
        }

        var addresses = records.OfType<AddressRecord>()
            .Select(a => a.Address)
            .Distinct()
            .OrderBy(a => a.AddressFamily == AddressFamily.InterNetwork ? 0 : 1)
            .Select(a => a.ToString())
            .ToList();
        if (addresses.Count == 0 && remote != null)
            addresses.Add(remote.Address.ToString());

        string first = instances[0].ToString();
        return new ZeroconfHost
        {
            DisplayName = first.Split('.')[0],
            Id = addresses.Count > 0 ? addresses[0] : first,
            IPAddresses = addresses,
            Services = services,
        };
    }

    private static Dictionary<string, string> ToProperties(IEnumerable<string> strings)
    {
        var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var s in strings)
        {
            int eq = s.IndexOf('=');
            if (eq < 0)
                properties[s] = "";
            else
                properties[s[..eq]] = s[(eq + 1)..];
        }
        return properties;
    }
}
