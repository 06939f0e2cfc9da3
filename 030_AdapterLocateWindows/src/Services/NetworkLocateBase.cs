using System.Collections.Concurrent;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using AdapterLocate.Commons.Interfaces;
using Dordera.ProdCom.Types.Model.Device;
using Makaretu.Dns;
using Serilog;

namespace AdapterLocate.Windows.Services;

public abstract class NetworkLocateBase<TNetworkProtocol, TProtocolInfo> : INetworkLocate<TProtocolInfo>
    where TNetworkProtocol : INetworkProtocol
    where TProtocolInfo : IAdapterInfo
{
    private static readonly DomainName LocalDomain = new("local");
    private static readonly IScheduler BackgroundScheduler = new EventLoopScheduler(
        threadStart => new Thread(threadStart) { IsBackground = true, Name = "NetworkLocate" });

    private readonly TimeSpan findMdnsRefreshRate = TimeSpan.FromSeconds(2);
    private readonly TimeSpan nicRefreshRate = TimeSpan.FromSeconds(1);

    private readonly ConcurrentDictionary<string, DiscoveredHost> discoveredHosts = new(StringComparer.OrdinalIgnoreCase);
    private readonly Lock mdnsLock = new();

    protected readonly ILogger Logger;

    private readonly DomainName serviceName;
    private readonly DomainName fullServiceName;
    private readonly IDisposable findMdnsDisposable;
    private readonly IDisposable nicRefreshDisposable;

    private MulticastService mdns;
    private ServiceDiscovery serviceDiscovery;
    private Dictionary<string, string> knownNics;

    private Dictionary<string, string>? pendingNics;
    private int pendingStableTicks;

    private bool isDisposed;

    /// <summary>
    /// Number of find refresh cycles a host may miss before it is removed.
    /// </summary>
    private const int MaxMissedRefreshes = 3;

    /// <summary>
    /// In order to be considered to be present, we need two NIC refresh cycles to ensure that
    /// multiple NICs belonging to the same subnet don't lead to followup announcements because
    /// a second NIC is added later.
    /// </summary>
    private const int RequiredStableTicks = 2;

    /// <summary>
    /// We need RFC6762 conformity: http://www.dns-sd.org/ServiceTypes.html
    /// </summary>
    /// <param name="logger">Structured log instance</param>
    /// <param name="protocol">The mDNS logic to use</param>
    protected NetworkLocateBase(
        TNetworkProtocol protocol,
        ILogger logger)
    {
        ArgumentNullException.ThrowIfNull(protocol);

        Logger = logger;

        // serviceName is like _ipp._tcp, without the local domain.
        serviceName = ToServiceName(protocol.Protocol);
        // fullServiceName is what discovery events are matched against; queries use serviceName
        // without the domain.
        fullServiceName = DomainName.Join(serviceName, LocalDomain);

        // The stack is started before the timers exist, so events can arrive before knownNics is
        // set; the handlers do not use knownNics.
        InitializeMulticastService();

        knownNics = GetCurrentNics();

        findMdnsDisposable = InitializeFindMdnsObserver();
        nicRefreshDisposable = InitializeNicRefreshObserver();
    }

    /// <summary>
    /// Method to process detected mDNS (bonjour) printers or scanners
    /// </summary>
    /// <param name="responses">The Bonjour service responses list</param>
    /// <returns>list with <see cref="TProtocolInfo"/> data</returns>
    public abstract IReadOnlyList<TProtocolInfo> ProcessBonjourDevices(IList<IMulticastDnsHost> responses);

    /// <summary>
    /// Method to get the available mDNS Devices
    /// </summary>
    /// <returns>List with <see cref="IMulticastDnsHost"/> instances</returns>
    public IList<IMulticastDnsHost> GetWirelessDeviceList()
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);

        RemoveExpiredHosts();

        // Values of a ConcurrentDictionary is a snapshot, so Count and the enumeration below agree
        // even while hosts are added or removed.
        var discovered = discoveredHosts.Values;
        var results = new List<IMulticastDnsHost>(discovered.Count);
        // SetCount sizes the list so the span can be filled in place without Add calls.
        CollectionsMarshal.SetCount(results, discovered.Count);

        var span = CollectionsMarshal.AsSpan(results);
        var index = 0;
        foreach (var host in discovered)
        {
            span[index] = host;
            index++;
        }

        return results;
    }

    /// <summary>
    /// Disposes this instance and all it's managed resources
    /// </summary>
    public void Dispose()
    {
        Dispose(isDisposing: true);
    }

    protected void Dispose(bool isDisposing)
    {
        if (!isDisposing || isDisposed)
        {
            return;
        }

        // Timers are stopped first so no tick queries or rebuilds while the stack is being
        // disposed.
        findMdnsDisposable?.Dispose();
        nicRefreshDisposable?.Dispose();

        using (mdnsLock.EnterScope())
        {
            serviceDiscovery.ServiceInstanceDiscovered -= OnServiceInstanceDiscovered;
            serviceDiscovery.ServiceInstanceShutdown -= OnServiceInstanceShutdown;
            mdns.AnswerReceived -= OnAnswerReceived;

            serviceDiscovery.Dispose();
            mdns.Dispose();
        }

        // isDisposed is set last, after everything has been released; a second Dispose call
        // returns early.
        isDisposed = true;
    }

    /// <summary>
    /// Converts a protocol string, which might be the legacy "_ipp._tcp.local." or the
    /// already-trimmed "_ipp._tcp", into a clean service name.
    /// </summary>
    private static DomainName ToServiceName(string protocol)
    {
        // A null protocol becomes an empty name; a trailing dot is trimmed so "_ipp._tcp.local."
        // and "_ipp._tcp" give the same labels.
        var name = new DomainName((protocol ?? string.Empty).TrimEnd('.'));

        // Only a final "local" label is removed, compared case-insensitively; the domain is
        // re-added separately in fullServiceName.
        if (name.Labels.Count > 0 && string.Equals(name.Labels[name.Labels.Count - 1], "local", StringComparison.OrdinalIgnoreCase))
        {
            name = new DomainName(name.Labels.Take(name.Labels.Count - 1).ToArray());
        }

        return name;
    }

    private IDisposable InitializeFindMdnsObserver()
    {
        return Observable.Interval(findMdnsRefreshRate, BackgroundScheduler)
            .Subscribe(_ =>
            {
                try
                {
                    // Expiry runs before each query, so a host is judged on announcements received
                    // since the previous cycle.
                    RemoveExpiredHosts();

                    using (mdnsLock.EnterScope())
                    {
                        serviceDiscovery.QueryServiceInstances(serviceName);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error occurred while resolving mDNS services for protocol {Protocol}", serviceName);
                }
            });
    }

    /// <summary>
    /// Captures every operational network interface that currently holds an IPv4 address and maps
    /// its id onto its name.
    /// </summary>
    private static Dictionary<string, string> GetCurrentNics()
    {
        // Only adapters that are up and hold an IPv4 address count; an adapter with only IPv6 is
        // treated as absent.
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(ni => ni.OperationalStatus == OperationalStatus.Up)
            .Select(ni => new { ni, ipAddress = ni.GetIPProperties().UnicastAddresses
                .FirstOrDefault(ma => ma.Address.AddressFamily == AddressFamily.InterNetwork)?.Address })
            .Where(a => a.ipAddress != null)
            .Select(a => a.ni)
            .ToDictionary(ni => ni.Id, ni => ni.Name);
    }

    /// <summary>
    /// Creates a fresh mDNS multicast stack and the service discovery instance bound to it.
    /// Used for the first setup and for recovery when the NIC topology changes.
    /// </summary>
    private void InitializeMulticastService()
    {
        mdns = new MulticastService();
        serviceDiscovery = new ServiceDiscovery(mdns);

        serviceDiscovery.ServiceInstanceDiscovered += OnServiceInstanceDiscovered;
        serviceDiscovery.ServiceInstanceShutdown += OnServiceInstanceShutdown;
        mdns.AnswerReceived += OnAnswerReceived;

        mdns.Start();
    }

    /// <summary>
    /// Tears down and rebuilds the entire multicast discovery stack.
    /// </summary>
    private void RebuildMulticastPipeline()
    {
        using (mdnsLock.EnterScope())
        {
            var oldMdns = mdns;
            var oldServiceDiscovery = serviceDiscovery;

            // The new stack is created and started before the old one is unhooked, all under
            // mdnsLock, so a query tick never sees a disposed serviceDiscovery.
            InitializeMulticastService();

            // Handlers are detached before disposal so late events from the old stack do not reach
            // the shared host table.
            oldServiceDiscovery.ServiceInstanceDiscovered -= OnServiceInstanceDiscovered;
            oldServiceDiscovery.ServiceInstanceShutdown -= OnServiceInstanceShutdown;
            oldMdns.AnswerReceived -= OnAnswerReceived;

            oldServiceDiscovery.Dispose();
            oldMdns.Dispose();
        }
    }

    private IDisposable InitializeNicRefreshObserver()
    {
        return Observable.Interval(nicRefreshRate, BackgroundScheduler)
            .Subscribe(_ =>
            {
                try
                {
                    RefreshNetworkInterfacesIfChanged();
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error occurred while refreshing network interfaces for protocol {Protocol}", serviceName);
                }
            });
    }

    /// <summary>
    /// Equal counts plus every key of left present in right means the id sets are equal, since
    /// keys are unique.
    /// </summary>
    private static bool NicsEqual(Dictionary<string, string> left, Dictionary<string, string> right)
    {
        return left.Count == right.Count && left.Keys.All(right.ContainsKey);
    }

    /// <summary>
    /// Detects adapters coming and going without a restart and rebuilds the multicast pipeline
    /// once a changed topology has stayed stable.
    /// </summary>
    private void RefreshNetworkInterfacesIfChanged()
    {
        var current = GetCurrentNics();

        // Only adapter ids are compared, so a renamed adapter with the same id counts as unchanged
        // and triggers no rebuild.
        if (NicsEqual(current, knownNics))
        {
            // Back to a known topology: drop any in-flight pending state.
            pendingNics = null;
            pendingStableTicks = 0;
            return;
        }

        // A topology must be seen identically on RequiredStableTicks consecutive checks; any
        // different intermediate topology restarts the count at 1. With a 1 second check, a stable
        // change is applied after about 2 seconds.
        if (pendingNics != null && NicsEqual(current, pendingNics))
        {
            pendingStableTicks++;
        }
        else
        {
            pendingNics = current;
            pendingStableTicks = 1;
        }

        if (pendingStableTicks < RequiredStableTicks)
        {
            return;
        }

        // Connected and disconnected adapters are only logged here; knownNics is replaced by the
        // whole current set afterwards.
        foreach (var (id, name) in current)
        {
            if (!knownNics.ContainsKey(id))
            {
                Logger.Information("Adapter connected: {Name}", name);
            }
        }

        foreach (var (id, name) in knownNics)
        {
            if (!current.ContainsKey(id))
            {
                Logger.Information("Adapter disconnected: {Name}", name);
            }
        }

        knownNics = current;
        pendingNics = null;
        pendingStableTicks = 0;

        // The rebuild runs after the state is reset, so if it throws, the new topology is already
        // accepted and is not retried on the next tick.
        RebuildMulticastPipeline();
    }

    private void RemoveExpiredHosts()
    {
        // Hosts older than the refresh rate times MaxMissedRefreshes are dropped: with 2 seconds
        // and 3 misses, a host not seen for 6 seconds is removed.
        var cutoff = DateTime.UtcNow - TimeSpan.FromTicks(findMdnsRefreshRate.Ticks * MaxMissedRefreshes);

        // Iterates over a snapshot so event handlers can add or remove hosts concurrently;
        // TryRemove only logs when this call actually removed the entry.
        foreach (var entry in discoveredHosts.ToArray())
        {
            if (entry.Value.LastSeenUtc >= cutoff)
            {
                continue;
            }

            if (discoveredHosts.TryRemove(entry.Key, out var host))
            {
                Logger.Information("mDNS server {DisplayName} at {IPAddress} was not re-announced, removing it", host.DisplayName, host.IPAddress);
            }
        }
    }

    private void OnServiceInstanceDiscovered(object? sender, ServiceInstanceDiscoveryEventArgs e)
    {
        if (!e.ServiceInstanceName.IsSubdomainOf(fullServiceName))
        {
            return;
        }

        var isNew = false;
        // isNew is only set when this call's factory runs; GetOrAdd may run the factory on several
        // threads, so a concurrent discovery can log "Found" more than once or not at all.
        var host = discoveredHosts.GetOrAdd(e.ServiceInstanceName.ToString(), _ =>
        {
            isNew = true;
            return new DiscoveredHost(e.ServiceInstanceName);
        });

        host.LastSeenUtc = DateTime.UtcNow;

        // Answers and additional records are combined because responders may place SRV, TXT and
        // address records in either section.
        UpdateHostFromRecords(host, e.Message.Answers.Concat(e.Message.AdditionalRecords).ToList());

        if (host.Target is null)
        {
            // Not every responder puts the SRV record or the addresses into the initial datagram.
            // Query the missing records directly so the host gets resolved deterministically.
            SendQuerySafe(e.ServiceInstanceName, DnsType.SRV);
        }

        // An empty property set also triggers a TXT query for hosts whose TXT record holds no
        // non-empty strings, so such hosts are queried on every discovery.
        if (host.Properties.Count == 0)
        {
            SendQuerySafe(e.ServiceInstanceName, DnsType.TXT);
        }

        if (isNew)
        {
            Logger.Information("Found mDNS server: {DisplayName} at {IPAddress}", host.DisplayName, host.IPAddress);
        }
    }

    private void OnServiceInstanceShutdown(object? sender, ServiceInstanceShutdownEventArgs e)
    {
        if (!e.ServiceInstanceName.IsSubdomainOf(fullServiceName))
        {
            return;
        }

        if (discoveredHosts.TryRemove(e.ServiceInstanceName.ToString(), out var host))
        {
            Logger.Information("mDNS server {DisplayName} announced it is shutting down, removing it", host.DisplayName);
        }
    }

    private void OnAnswerReceived(object? sender, MessageEventArgs e)
    {
        // Responders may complete their records later: all records of a datagram
        // are applied to the known hosts.
        if (discoveredHosts.IsEmpty)
        {
            return;
        }

        var records = e.Message.Answers.Concat(e.Message.AdditionalRecords).ToList();

        // Every record is offered to every host; UpdateHostFromRecords filters by instance name
        // and target, so unrelated records are ignored.
        foreach (var host in discoveredHosts.Values)
        {
            UpdateHostFromRecords(host, records);
        }
    }

    private void UpdateHostFromRecords(DiscoveredHost host, IReadOnlyCollection<ResourceRecord> records)
    {
        var srv = records.OfType<SRVRecord>().FirstOrDefault(r => r.Name == host.InstanceName);
        // A and AAAA queries are sent only when the target was set by this call, so repeated SRV
        // records cause no further queries.
        if (srv is not null && host.TrySetTarget(srv.Target, srv.Port))
        {
            SendQuerySafe(srv.Target, DnsType.A);
            SendQuerySafe(srv.Target, DnsType.AAAA);
        }

        foreach (var txt in records.OfType<TXTRecord>().Where(r => r.Name == host.InstanceName))
        {
            host.MergeTxtStrings(txt.Strings);
        }

        // The target is read once so the address filter below uses a single consistent value.
        var target = host.Target;
        if (target is null)
        {
            return;
        }

        foreach (var record in records.OfType<AddressRecord>().Where(a => a.Name == target))
        {
            host.AddAddress(record.Address.ToString());
        }
    }

    /// <summary>
    /// Handlers can run on stack threads outside mdnsLock, so mdns may be replaced and disposed
    /// between reading the field and sending.
    /// </summary>
    private void SendQuerySafe(DomainName name, DnsType type)
    {
        try
        {
            mdns.SendQuery(name, DnsClass.IN, type);
        }
        catch (ObjectDisposedException)
        {
            // Can happen when the pipeline is rebuilt in the middle of a send.
        }
    }

    /// <summary>
    /// A Bonjour host which is assembled from multicast responses arriving one by one.
    /// The instance has to be thread safe since responses arrive on background threads.
    /// The host is marked with a timestamp so it can be removed when it is no longer announced.
    /// </summary>
    private sealed class DiscoveredHost : IMulticastDnsHost
    {
        private readonly Lock gate = new();
        private readonly ConcurrentDictionary<string, string> properties = new(StringComparer.OrdinalIgnoreCase);
        private string? ipAddress;
        private DomainName? target;

        public DiscoveredHost(DomainName instanceName)
        {
            InstanceName = instanceName;
        }

        public DomainName InstanceName { get; }

        public DomainName? Target
        {
            get
            {
                using (gate.EnterScope())
                {
                    return target;
                }
            }
        }

        /// <summary>
        /// Written by discovery handlers and read by expiry without the gate; a stale read only
        /// shifts removal by one cycle.
        /// </summary>
        public DateTime LastSeenUtc { get; set; }

        public string DisplayName => InstanceName.Labels.Count > 0 ? InstanceName.Labels[0] : InstanceName.ToString();

        public string? IPAddress
        {
            get
            {
                using (gate.EnterScope())
                {
                    return ipAddress;
                }
            }
        }

        public ushort Port { get; private set; }

        public IReadOnlyDictionary<string, string> Properties => properties;

        /// <summary>
        /// Only accept one target: the first SRV record wins, later ones must not overwrite the host.
        /// </summary>
        public bool TrySetTarget(DomainName srvTarget, ushort srvPort)
        {
            using (gate.EnterScope())
            {
                if (target is not null)
                {
                    return false;
                }

                target = srvTarget;
                Port = srvPort;
                return true;
            }
        }

        /// <summary>
        /// Only one address is kept, so the first one received wins.
        /// </summary>
        public void AddAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            using (gate.EnterScope())
            {
                // The first address wins, so later A or AAAA records never change the reported
                // address, whatever its family.
                ipAddress ??= address;
            }
        }

        public void MergeTxtStrings(IEnumerable<string> txtStrings)
        {
            foreach (var txt in txtStrings)
            {
                if (string.IsNullOrEmpty(txt))
                {
                    continue;
                }

                var separator = txt.IndexOf('=');
                // "key=value" is split at the first '='; a string without '=' or starting with '='
                // is stored whole as a key with an empty value. Later strings overwrite equal
                // keys, ignoring case.
                properties[separator > 0 ? txt[..separator] : txt] = separator > 0 ? txt[(separator + 1)..] : string.Empty;
            }
        }
    }
}
