/*
 * Keeps one instance of each protocol layer per connection: CAN data link, ISO 15765 network, ISO
 * 13400 TCP, ISO 14229 diagnostic and ISO 15031 emissions services. Missing layers are built on
 * demand, with upper layers stacked on lower ones. Each Get...Internal method looks the connection
 * up and otherwise creates the layer; the Create methods recurse downward through
 * GetIso157652Internal and GetIsoCanInternal, so the lower layer is registered before the upper
 * one wraps it. All maps are read and changed under one static lock, and the creation paths hook
 * the connection's Closing event so ConnectionClosed can remove and dispose that connection's
 * layers. The APCI service is held by at most one SAE J1587 connection at a time, and Dispose
 * tears down every layer and closes the APCI service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210;
using Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210;
using Torronix.ApciPlus.Handlers.Iso15031.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using LocalNetworkLayerHandler = Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler.NetworkLayerHandler;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Iso14229Plugin;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.CommunicationBroking
{
    /// <summary>
    /// This class holds all handlers and protocol implementations
    /// </summary>
    public sealed class CommunicationBroker : ICommunicationBroker, IDisposable
    {
        #region Fields
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(CommunicationBroker)));
        /// <summary>
        /// Volatile because Dispose and ThrowIfDisposed read it without holding syncObject.
        /// </summary>
        private volatile bool _disposed = false;

        /// <summary>
        /// Static, so every broker instance and the static monitoring switch share this one lock;
        /// creation paths enter it again on the same thread when one Get method calls another, e.g.
        /// CreateIso14229 calling GetIso157652Internal.
        /// </summary>
        private static readonly Lock syncObject = new Lock();
        /// <summary>
        /// Read by InitMonitoring whenever a layer is created, so new monitors follow the last
        /// value set through IsMonitoringOn; starts as true.
        /// </summary>
        private static bool isMonitoringOn = true;
        /// <summary>
        /// One map per protocol layer, each keyed by the connection the layer was built for. A
        /// connection appears in several maps when layers are stacked, e.g. a CAN connection
        /// holding a data link, an ISO 15765 network layer and ISO 14229 services.
        /// </summary>
        private readonly Dictionary<IConnection, Iso13400TcpHandler> iso13400List;
        private readonly Dictionary<IConnection, DatalinkLayerHandler> isoCanConnectionList;
        private readonly Dictionary<IConnection, ICommunicationServices> iso157652List;
        private readonly Dictionary<IConnection, IDiagnosticServices> iso14229List;
        private readonly Dictionary<IConnection, IEmissionsRelatedDiagnosticServices> iso150315List;
        /// <summary>
        /// Optional cap used by GetMaxPossibleMessageLength; null means no cap beyond the network
        /// layer and ECU limits.
        /// </summary>
        private int? transferDataMaxBlockSize;
        /// <summary>
        /// isApciOpen and apciConnection together record which connection currently holds
        /// ApciService; both are reset by CleanupResources and ConnectionClosed.
        /// </summary>
        private bool isApciOpen;
        private IConnection apciConnection;
        #endregion

        /// <summary>
        /// Throws <see cref="ObjectDisposedException"/> if this instance has been disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
        }

        /// <summary>
        /// True from construction until Dispose, which clears it before cleanup starts.
        /// </summary>
        internal bool IsOpen { get; private set; }

        internal CommunicationBroker(IApciService apciService)
        {
            // Ensure the .NET ThreadPool has enough guaranteed threads for the asyncIo
            // Send/ICP managers running during blocking recovery operations.
            // Default min is typically NumProcs*2; we bump to at least 5 to avoid
            // deadlocks when callbacks (transitioned to Task.Run) block pool threads
            // waiting for semaphore/write responses during first-boot recovery.
            System.Threading.ThreadPool.GetMinThreads(out var minWorker, out var minIo);
            // Example: a worker minimum of 4 is raised to 5 while the IO minimum is kept; a
            // minimum of 8 is left unchanged.
            if (minWorker < 5)
                System.Threading.ThreadPool.SetMinThreads(5, minIo);

            ApciService = apciService;
            iso13400List = new Dictionary<IConnection, Iso13400TcpHandler>();
            isoCanConnectionList = new Dictionary<IConnection, DatalinkLayerHandler>();
            iso157652List = new Dictionary<IConnection, ICommunicationServices>();
            iso14229List = new Dictionary<IConnection, IDiagnosticServices>();
            iso150315List = new Dictionary<IConnection, IEmissionsRelatedDiagnosticServices>();
            IsOpen = true;
        }

        /// <summary>
        /// Releases every registered layer and the APCI service; called from Dispose.
        /// </summary>
        private void CleanupResources()
        {
            using (log.privateLog.Method())
            {
                // Collect disposables under the lock, then dispose outside it so that
                // long-running monitor-thread joins (in DatalinkLayerHandler/NetworkLayerHandler/
                // Iso13400TcpHandler) do not hold syncObject and block concurrent
                // GetMyLogicalLinkControlServices / GetAllMonitors / Channel.Connect on other
                // Adapters.
                List<IDisposable> toDispose = new List<IDisposable>();
                List<IApciService> apciToClose = new List<IApciService>();
                // Maps are emptied inside the lock so no other caller can fetch a layer about to
                // be disposed. Disposal follows the AddRange order: ISO 14229 and ISO 15031
                // services first, then network layers, then CAN data links and ISO 13400 TCP
                // handlers, so upper layers go before the layers they sit on.
                using (syncObject.EnterScope())
                {
                    //Close other connections
                    toDispose.AddRange(iso14229List.Values);
                    toDispose.AddRange(iso150315List.Values);
                    // Only network layers implementing IDisposable are collected; others are just
                    // dropped from the map.
                    toDispose.AddRange(iso157652List.Values.OfType<IDisposable>());
                    toDispose.AddRange(isoCanConnectionList.Values);
                    toDispose.AddRange(iso13400List.Values);
                    iso14229List.Clear();
                    iso150315List.Clear();
                    iso157652List.Clear();
                    isoCanConnectionList.Clear();
                    iso13400List.Clear();

                    // The APCI service is closed only if some connection had opened it.
                    if (isApciOpen)
                    {
                        apciToClose.Add(ApciService);
                        apciConnection = null;
                        isApciOpen = false;
                    }
                }
                // Runs outside the lock; an exception from one Dispose stops the remaining
                // disposals and the APCI close.
                toDispose.ForEach(d => d.Dispose());
                apciToClose.ForEach(c => c.CloseCommunication());
            }
        }

        /// <summary>
        /// Removing before adding keeps at most one ConnectionClosed handler per connection, even
        /// though several layer creations on the same connection each call Subscribe.
        /// </summary>
        private void Subscribe(IConnection connection)
        {
            connection.Closing -= ConnectionClosed;
            connection.Closing += ConnectionClosed;
        }

        /// <summary>
        /// Handler for a connection's Closing event. Under the lock it takes out every layer
        /// registered for that connection across all five maps, and releases the APCI claim if that
        /// connection held it. Disposal and the APCI close then happen after the lock is left, as
        /// in CleanupResources.
        /// </summary>
        private void ConnectionClosed(IConnection connection)
        {
            List<IDisposable> toDispose = new List<IDisposable>();
            List<IApciService> apciToClose = new List<IApciService>();
            using (syncObject.EnterScope())
            {
                if (iso14229List.TryGetValue(connection, out var services))
                {
                    toDispose.Add(services);
                    iso14229List.Remove(connection);
                }
                if (iso150315List.TryGetValue(connection, out var services150315))
                {
                    toDispose.Add(services150315);
                    iso150315List.Remove(connection);
                }
                if (iso157652List.TryGetValue(connection, out var networkLayer))
                {
                    //The connection might be a mock with no IDisposable network layer
                    if (networkLayer is IDisposable disposable)
                        toDispose.Add(disposable);
                    iso157652List.Remove(connection);
                }
                if (isoCanConnectionList.TryGetValue(connection, out var datalinkLayer))
                {
                    toDispose.Add(datalinkLayer);
                    isoCanConnectionList.Remove(connection);
                }
                if (iso13400List.TryGetValue(connection, out var iso13400TcpHandler))
                {
                    toDispose.Add(iso13400TcpHandler);
                    iso13400List.Remove(connection);
                }

                if (apciConnection == connection)
                {
                    apciToClose.Add(ApciService);
                    apciConnection = null;
                    isApciOpen = false;
                }
            }
            toDispose.ForEach(d => d.Dispose());
            apciToClose.ForEach(c => c.CloseCommunication());
        }

        /// <summary>
        /// The unlocked check is a fast path; the second check under the lock makes sure only one
        /// of several racing callers sets _disposed and runs CleanupResources.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            using (syncObject.EnterScope())
            {
                if (_disposed)
                    return;
                _disposed = true;
                // Mark closed BEFORE cleanup.
                IsOpen = false;
            }
            CleanupResources();
        }


        /// <summary>
        /// Monitoring On for all Underlying active Services
        /// </summary>
        public static bool IsMonitoringOn
        {
            get { return isMonitoringOn; }
            set
            {
                // Stores the flag and starts or stops the monitors of the broker held by
                // Tea2PlusContext.CommunicationBroker, not of a particular instance.
                SetMonitoring(value);
            }
        }

        /// <summary>
        /// Holding syncObject while switching means a layer created concurrently is either already
        /// in the maps and gets switched here, or is created afterwards and reads the new flag in
        /// InitMonitoring.
        /// </summary>
        private static void SetMonitoring(bool isOn)
        {
            using (syncObject.EnterScope())
            {
                //"get" all active monitors and then start or stop each of them
                IList<TimeMonitor> monitors = Tea2PlusContext.CommunicationBroker.GetAllMonitors();
                // Set only after the monitors are fetched, so if GetAllMonitors throws (e.g. on a
                // disposed broker) the old value stays.
                isMonitoringOn = isOn;
                foreach (var item in monitors)
                {
                    if (isOn)
                        item.Start();
                    else
                        item.Stop();
                }
            }
        }


        /// <summary>
        /// Get methods
        /// </summary>
        public IList<TimeMonitor> GetAllMonitors()
        {
            ThrowIfDisposed();
            using (syncObject.EnterScope())
            {
                // Collects monitors of every registered layer on all connections. Because
                // AddMonitors inserts at index 0, the order comes out reversed: ISO 15031 monitors
                // first, ISO 13400 monitors last.
                List<TimeMonitor> monitorList = new List<TimeMonitor>();

                AddMonitors(monitorList, iso13400List.Values);
                AddMonitors(monitorList, isoCanConnectionList.Values);
                AddMonitors(monitorList, iso157652List.Values);
                AddMonitors(monitorList, iso14229List.Values);
                AddMonitors(monitorList, iso150315List.Values);

                return monitorList;
            }
        }

        /// <summary>
        /// Handlers that are not IMonitorable or have no monitor are skipped. Each found monitor is
        /// inserted at the front of the given list, so a handler later in the collection ends up
        /// earlier in the list.
        /// </summary>
        public void AddMonitors<Handler>(IList<TimeMonitor> monitors, ICollection<Handler> handlers)
        {
            using (syncObject.EnterScope())
            {
                foreach (var handler in handlers)
                {
                    if (handler is IMonitorable monitorable &&
                        monitorable.Monitor != null)
                    {
                        monitors.Insert(0, monitorable.Monitor);
                    }
                }
            }
        }

        /// <summary>
        /// Like GetAllMonitors but limited to one connection's layers. For a CAN connection
        /// carrying ISO 14229 over ISO 15765, the result is [ISO 14229 monitor, ISO 15765 monitor,
        /// CAN monitor], leaving out any layer without a monitor.
        /// </summary>
        public IList<TimeMonitor> GetMonitors(Connection connection)
        {
            ThrowIfDisposed();
            using (syncObject.EnterScope())
            {
                List<TimeMonitor> monitorList = new List<TimeMonitor>();

                TryAddMonitor(iso13400List, connection, monitorList);
                TryAddMonitor(isoCanConnectionList, connection, monitorList);
                TryAddMonitor(iso157652List, connection, monitorList);
                TryAddMonitor(iso14229List, connection, monitorList);
                TryAddMonitor(iso150315List, connection, monitorList);

                return monitorList;
            }
        }

        /// <summary>
        /// Adds nothing when the connection has no entry in the map or its layer has no monitor.
        /// </summary>
        private static void TryAddMonitor<T>(Dictionary<IConnection, T> dictionary, IConnection connection, List<TimeMonitor> list) where T : class
        {
            if (dictionary.TryGetValue(connection, out var value))
            {
                if (value is IMonitorable monitorable &&
                        monitorable.Monitor != null)
                {
                    list.Insert(0, monitorable.Monitor);
                }
            }
        }

        public IDiagnosticServices GetIso14229(IConnection connection)
        {
            // Returns the connection's ISO 14229 diagnostic services, creating the whole stack
            // beneath them on first use.
            return GetIso14229Internal(connection);
        }

        internal IDiagnosticServices GetIso14229Internal(IConnection connection)
        {
            // A disposed broker, a null connection and a closed connection are rejected before the
            // lock is taken. Lookup and creation then share one lock scope, so two threads asking
            // for the same connection get the same instance.
            ThrowIfDisposed();
            Check.NotNull.Require(log, connection, "connection");

            if (connection.IsConnectionDisposed())
            {
                throw new ObjectDisposedException(nameof(connection), "Cannot get Iso14229 services because the connection is already closed. Create a new connection.");
            }

            using (syncObject.EnterScope())
            {
                return CheckForIso14229Internal(connection) ??
                       CreateIso14229(connection);
            }
        }

        /// <summary>
        /// Creates a ISO13400 object on the network by specified connection info.
        /// </summary>
        /// <param name="connection">Connection info on the network to create Iso13400 from</param>
        /// <returns>The created Iso13400 handler</returns>
        internal IIso13400Tcp GetIso13400Tcp(IConnection connection)
        {
            Check.NotNull.Require(log, connection, "connection");

            // A carrier that already provides the TCP layer is returned as is. Otherwise the ISO
            // 15765 stack is found or built, which for an ISO 13400 connection without an
            // IIso13400NetworkLayer carrier creates and registers an Iso13400TcpHandler.
            return (connection.Info?.Carrier as IIso13400Tcp ?? GetIso13400NetworkLayer(connection));
        }
        /// <summary>
        /// Returns null when building the stack registered no TCP handler, e.g. for a CAN
        /// connection or an ISO 13400 connection whose carrier supplies its own network layer.
        /// Protocols CreateIso157652 does not handle make it throw NotSupportedException.
        /// </summary>
        private Iso13400TcpHandler GetIso13400NetworkLayer(IConnection connection)
        {
            using (syncObject.EnterScope())
            {
                GetIso157652Internal(connection);
#pragma warning disable CS8603 // Possible null reference return.
                return CheckForIso13400Tcp(connection);
#pragma warning restore CS8603 // Possible null reference return.
            }
        }

        private Iso13400TcpHandler CheckForIso13400Tcp(IConnection connection)
        {
            using (syncObject.EnterScope())
            {
                return iso13400List.GetValueOrDefault(connection);
            }
        }

        public IEmissionsRelatedDiagnosticServices GetIso15031(IConnection connection)
        {
            // Each public Get and CheckFor wrapper checks ApiAuthorizer for its own method before
            // delegating to the matching Internal method.
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso15031);
            return GetIso15031Internal(connection);
        }

        internal IEmissionsRelatedDiagnosticServices GetIso15031Internal(IConnection connection)
        {
            // Same rejection checks and lookup-or-create pattern as GetIso14229Internal, for the
            // emissions services.
            ThrowIfDisposed();
            Check.NotNull.Require(log, connection, "connection");

            if (connection.IsConnectionDisposed())
            {
                throw new ObjectDisposedException(nameof(connection), "Cannot get EmissionsRelatedDiagnosticServices services because the connection is already closed. Create a new connection.");
            }

            using (syncObject.EnterScope())
            {
                return CheckForIso15031Internal(connection) ??
                       CreateIso15031(connection);
            }
        }

        public ICommunicationServices GetIso157652(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIso157652);
            return GetIso157652Internal(connection);
        }

        internal ICommunicationServices GetIso157652Internal(IConnection connection)
        {
            // Lookup-or-create for the ISO 15765 network layer; CreateIso157652 picks the
            // implementation from the connection's protocol.
            ThrowIfDisposed();
            Check.NotNull.Require(log, connection, "connection");

            if (connection.IsConnectionDisposed())
            {
                throw new ObjectDisposedException(nameof(connection), "Cannot get Iso157652 services because the connection is already closed. Create a new connection.");
            }

            using (syncObject.EnterScope())
            {
                return CheckForIso157652Internal(connection) ??
                       CreateIso157652(connection);
            }
        }

        public ILogicalLinkControlServices GetIsoCan(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIsoCan);
            return GetIsoCanInternal(connection);
        }

        internal ILogicalLinkControlServices GetIsoCanInternal(IConnection connection)
        {
            // Resolution order: a data link already registered for the connection; a new one if
            // the connection itself is CAN; a CAN child of a connection that is not itself a
            // child. A child connection of another protocol gets null.
            ThrowIfDisposed();
            Check.NotNull.Require(log, connection, "connection");

            if (connection.IsConnectionDisposed())
            {
                throw new ObjectDisposedException(nameof(connection), "Cannot get LogicalLinkControlServices because the connection is already closed. Create a new connection.");
            }

            using (syncObject.EnterScope())
            {
                ILogicalLinkControlServices result = CheckForIsoCanInternal(connection);
                if (result != null)
                {
                    return result;
                }
                if (connection.Protocol == Iso11898DataLinkLayer.Protocol)
                {
                    return CreateDataLinkLayer(connection);
                }
                else if (!connection.IsChildConnection)
                {
                    // A connection of another protocol gets its CAN data link through a child
                    // connection on the same adapter instead of its own entry.
                    return GetIsoCanChildInternal(connection);
                }

                return null;
            }
        }

        public ILogicalLinkControlServices GetIsoCanChild(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.GetIsoCanChild);
            return GetIsoCanChildInternal(connection);
        }

        internal ILogicalLinkControlServices GetIsoCanChildInternal(IConnection connection)
        {
            // Opens or reuses a CAN child of the given connection and registers the data link
            // under the child, not the parent, which is where CheckForIsoCanChildInternal and
            // FreeIsoCanInternal look for it.
            ThrowIfDisposed();
            Check.NotNull.Require(log, connection, "connection");

            if (connection.IsConnectionDisposed())
            {
                throw new ObjectDisposedException(nameof(connection), "Cannot get LogicalLinkControlServices because the connection is already closed. Create a new connection.");
            }

            using (syncObject.EnterScope())
            {
                // A null childInfo means no CAN child could be opened, and null is returned.
                IConnectionInfo childInfo = connection.ConnectChild(Iso11898DataLinkLayer.Protocol);
                if (childInfo != null)
                {
                    Connection childConnection = (connection as Connection).GetChildConnection(Iso11898DataLinkLayer.Protocol);
                    // A child already registered by an earlier call is returned. Otherwise a new
                    // handler is built from the child's info on the parent's adapter and
                    // subscribed to the child's Closing event.
                    if (isoCanConnectionList.TryGetValue(childConnection, out var value))
                        return value;
                    DatalinkLayerHandler dl = new DatalinkLayerHandler(childInfo, connection.Adapter);
                    Subscribe(childConnection);
                    InitMonitoring(dl);
                    isoCanConnectionList.Add(childConnection, dl);
                    return dl;
                }

                return null;
            }
        }

        internal bool FreeIsoCanInternal(ILogicalLinkControlServices dlHandler)
        {
            // Releases the child connection behind a data link from GetIsoCanChild. Returns false
            // for null, for a handler not in the map and for one registered under a non-child
            // connection. The map entry itself is not removed here.
            ThrowIfDisposed();
            using (syncObject.EnterScope())
            {
                if (dlHandler == null)
                    return false;
                // With no match, SingleOrDefault yields a default pair whose Key is null. If the
                // same handler were registered under two connections, SingleOrDefault would throw
                // InvalidOperationException.
                IConnection con = isoCanConnectionList.SingleOrDefault(kvp => kvp.Value == dlHandler).Key;
                if (con != null && con.IsChildConnection)
                {
                    return (con as Connection).Parent.FreeChild(con as Connection);
                }

                return false;
            }
        }

        public IDiagnosticServices CheckForIso14229(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.CheckForIso14229);
            return CheckForIso14229Internal(connection);
        }

        internal IDiagnosticServices CheckForIso14229Internal(IConnection connection)
        {
            // Lookup only: returns null without creating anything, and skips the disposal and
            // closed-connection checks of the Get methods.
            using (syncObject.EnterScope())
            {
                IDiagnosticServices result = null;

                if (iso14229List.TryGetValue(connection, out var iso))
                {
                    result = iso;
                }
                return result;
            }
        }

        public IEmissionsRelatedDiagnosticServices CheckForIso15031(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.CheckForIso15031);
            return CheckForIso15031Internal(connection);
        }

        internal IEmissionsRelatedDiagnosticServices CheckForIso15031Internal(IConnection connection)
        {
            using (syncObject.EnterScope())
            {
                IEmissionsRelatedDiagnosticServices result = null;

                if (iso150315List.TryGetValue(connection, out var iso))
                {
                    result = iso;
                }
                return result;
            }
        }

        public ICommunicationServices CheckForIso157652(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.CheckForIso157652);
            return CheckForIso157652Internal(connection);
        }

        internal ICommunicationServices CheckForIso157652Internal(IConnection connection)
        {
            using (syncObject.EnterScope())
            {
                return iso157652List.GetValueOrDefault(connection);
            }
        }

        public ILogicalLinkControlServices CheckForIsoCan(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.CheckForIsoCan);
            return CheckForIsoCanInternal(connection);
        }

        internal ILogicalLinkControlServices CheckForIsoCanInternal(IConnection connection)
        {
            using (syncObject.EnterScope())
            {
                return isoCanConnectionList.GetValueOrDefault(connection);
            }
        }

        public ILogicalLinkControlServices CheckForIsoCanChild(IConnection connection)
        {
            ApiAuthorizer.Authorize(MethodAuthorization.CheckForIsoCanChild);
            return CheckForIsoCanChildInternal(connection);
        }

        internal ILogicalLinkControlServices CheckForIsoCanChildInternal(IConnection connection)
        {
            // Finds the data link registered under the connection's CAN child; returns null when
            // there is no child or no entry for it.
            using (syncObject.EnterScope())
            {
                Connection childConnection = (connection as Connection).GetChildConnection(Iso11898DataLinkLayer.Protocol);

                if (childConnection != null &&
                    isoCanConnectionList.TryGetValue(childConnection, out var value))
                {
                    return value;
                }
                return null;
            }
        }


        private IEmissionsRelatedDiagnosticServices CreateIso15031(IConnection connection)
        {
            // Finds or builds the ISO 15765 layer first, so the emissions services always sit on
            // the connection's network layer. The Closing subscription comes from that layer's
            // creation path.
            IEmissionsRelatedDiagnosticServices emissionsRelatedDiagnosticServices =
                       new EmissionsRelatedDiagnosticServices(GetIso157652Internal(connection));

            InitMonitoring(emissionsRelatedDiagnosticServices);
            iso150315List.Add(connection, emissionsRelatedDiagnosticServices);
            return emissionsRelatedDiagnosticServices;
        }
        private IDiagnosticServices CreateIso14229(IConnection connection)
        {
            // Connections of the ISO 14229 protocol take their services from the plugin in the
            // connection info; any other protocol gets DiagnosticServices over the ISO 15765
            // network layer.
            if (connection.Protocol == Iso14229.Protocol)
            {
                return GetIso14229AsPlugin(connection);
            }

            IDiagnosticServices diagnosticServices =
                       new DiagnosticServices(GetIso157652Internal(connection));

            // The service is registered before the connection's settings are applied, so the whole
            // stack for the connection exists when ApplySettings runs.
            InitMonitoring(diagnosticServices);
            iso14229List.Add(connection, diagnosticServices);

            //make sure the protocol stack is configured correctly with all settings.
            connection.Settings.CommunicationSettings.ApplySettings(connection);

            return diagnosticServices;
        }

        private IDiagnosticServices GetIso14229AsPlugin(IConnection connection)
        {
            // The carrier must be a DiagnosticServicesPluginCarrier, which the Check verifies. The
            // plugin is registered as is, with no InitMonitoring call.
            DiagnosticServicesPluginCarrier pluginCarrier = connection.Info.Carrier as DiagnosticServicesPluginCarrier;
            Check.CastNotNull.Require(log, pluginCarrier, "DiagnosticServicesPluginCarrier", "Connection.Info.Carrier");

            Subscribe(connection);

            iso14229List.Add(connection, pluginCarrier.Plugin);
            return pluginCarrier.Plugin;
        }

        private ICommunicationServices CreateIso157652(IConnection connection)
        {
            // The network layer depends on the connection's own protocol: a native ISO 15765
            // channel, ISO 15765 built locally over a CAN data link, or ISO 15765 carried over ISO
            // 13400.
            if (connection.Protocol == Iso15765NetworkLayer.Protocol)
            {
                return CreateIso157652OnRp1210(connection);
            }
            else if (connection.Protocol == Iso11898DataLinkLayer.Protocol)
            {
                return CreateIso15765OnCan(connection);
            }
            else if (connection.Protocol == Iso13400NetworkLayer.Protocol)
            {
                return CreateIso15765OnIso13400(connection);
            }
            else
                throw new NotSupportedException($"Protocol \"{connection.Protocol.Name}\" not supported.");
        }

        private ICommunicationServices CreateIso15765OnIso13400(IConnection connection)
        {
            // A network layer supplied by the carrier is used when present. Otherwise an
            // Iso13400TcpHandler is created and registered under the same connection, which is how
            // GetIso13400Tcp later finds it.
            IIso13400NetworkLayer iso13400NetworkLayer = connection.Info.Carrier as IIso13400NetworkLayer ?? (IIso13400NetworkLayer)CreateIso13400OnRp1210(connection);
            Iso15765NetworkLayerOnIso13400 networkLayer = new Iso15765NetworkLayerOnIso13400(iso13400NetworkLayer);
            Subscribe(connection);
            InitMonitoring(networkLayer);
            iso157652List.Add(connection, networkLayer);
            return networkLayer;
        }

        private Iso13400TcpHandler CreateIso13400OnRp1210(IConnection connection)
        {
            Iso13400TcpHandler iso13400Tcp = new Iso13400TcpHandler(connection.Info, connection.Adapter);
            InitMonitoring(iso13400Tcp);
            iso13400List.Add(connection, iso13400Tcp);
            return iso13400Tcp;
        }

        private LocalNetworkLayerHandler CreateIso15765OnCan(IConnection connection)
        {
            Check.Require(log, connection.Protocol == Iso11898DataLinkLayer.Protocol, "connection.Protocol", "Protocol must be Iso11898 (Can)");

            // Gets or creates the CAN data link for the same connection first; that call also
            // subscribes the connection's Closing event. The local handler is then built over it
            // with the connection's ISO 15765 settings, which are null if the settings are of
            // another type.
            ILogicalLinkControlServices can = GetIsoCanInternal(connection);

            IIso15765Settings iso15765Settings = connection.Settings.CommunicationSettings as IIso15765Settings;

            LocalNetworkLayerHandler networkLayer = new LocalNetworkLayerHandler(can, iso15765Settings);

            InitMonitoring(networkLayer);
            iso157652List.Add(connection, networkLayer);
            return networkLayer;
        }

        private DatalinkLayerHandler CreateDataLinkLayer(IConnection connection)
        {
            Check.Require(log, connection.Protocol == Iso11898DataLinkLayer.Protocol, "connection.Protocol", "Protocol must be Iso11898 (Can)");

            DatalinkLayerHandler datalinkLayerHandler = new DatalinkLayerHandler(connection.Info, connection.Adapter);
            // Echo comes only from RP1210 adapter settings; with other adapter settings the
            // handler keeps its default.
            if (connection.Settings.AdapterSettings is Rp1210AdapterSettingsBase rp1210AdapterSettings)
                datalinkLayerHandler.IsEchoOn = rp1210AdapterSettings.EchoOn;

            Subscribe(connection);
            InitMonitoring(datalinkLayerHandler);
            isoCanConnectionList.Add(connection, datalinkLayerHandler);

            return datalinkLayerHandler;
        }

        private NetworkLayerHandler CreateIso157652OnRp1210(IConnection connection)
        {
            // Native ISO 15765 channel opened through the adapter with the connection's info and
            // ISO 15765 settings.
            Check.Require(log, connection.Protocol == Iso15765NetworkLayer.Protocol, "connection.Protocol", "Protocol must be Iso15765");

            IIso15765Settings iso15765Settings = connection.Settings.CommunicationSettings as IIso15765Settings;

            NetworkLayerHandler networkLayerHandler = new NetworkLayerHandler(connection.Info, connection.Adapter,
                                                                              iso15765Settings);
            Subscribe(connection);
            InitMonitoring(networkLayerHandler);
            iso157652List.Add(connection, networkLayerHandler);
            return networkLayerHandler;
        }
        public IConnection GetConnection(IDiagnosticServices appLayer)
        {
            using (syncObject.EnterScope())
            {
                // Reverse lookup from a registered service to its connection; the default pair
                // gives a null connection when the service is not found.
                KeyValuePair<IConnection, IDiagnosticServices> kvp = iso14229List.FirstOrDefault(kvp => kvp.Value.Equals(appLayer));
                return kvp.Key;
            }
        }

        public IConnection GetConnection(IEmissionsRelatedDiagnosticServices appLayer)
        {
            using (syncObject.EnterScope())
            {
                KeyValuePair<IConnection, IEmissionsRelatedDiagnosticServices> kvp = iso150315List.FirstOrDefault(kvp => kvp.Value.Equals(appLayer));
                return kvp.Key;
            }
        }

        /// <summary>
        /// Gets the transport protocol communication object for the specified communication line.
        /// </summary>
        internal static Iso15765NetworkLayerSettings GetNetworkLayerSettings(IConnection connection)
        {
            using (syncObject.EnterScope())
            {
                // Null when the connection's communication settings are not ISO 15765 settings.
                return (connection.Settings.CommunicationSettings as IIso15765Settings)?.NetworkLayerSettings;
            }
        }

        /// <summary>
        /// Add the real mock implementations
        /// </summary>
        internal void AddMock(IDiagnosticServices appLayer, IConnection connection, ICommunicationServices nwLayer = null)
        {
            // Registers the given layers directly, without InitMonitoring. A missing network layer
            // is replaced by a NetworkLayerHandler with null settings. Dictionary.Add throws
            // ArgumentException if the connection already has an entry in either map.
            ThrowIfDisposed();
            if (nwLayer == null)
            {
                nwLayer = new NetworkLayerHandler(connection.Info, connection.Adapter, null);
            }

            iso157652List.Add(connection, nwLayer);
            Subscribe(connection);
            iso14229List.Add(connection, appLayer);

            (connection.Settings.CommunicationSettings as IIso15765Settings).ApplicationLayerSettings.ApplySettings(connection);
        }

        internal void AddMock(IEmissionsRelatedDiagnosticServices appLayer, IConnection connection)
        {
            ThrowIfDisposed();
            // Unlike the ISO 14229 overload, this one always creates its own network layer and
            // applies no settings.
            NetworkLayerHandler nwLayer = new NetworkLayerHandler(connection.Info, connection.Adapter, null);

            iso157652List.Add(connection, nwLayer);
            Subscribe(connection);
            iso150315List.Add(connection, appLayer);
        }

        private static void InitMonitoring(object candidate)
        {
            // Brings a new layer's monitor in line with IsMonitoringOn; objects that are not
            // IMonitorable or have no monitor are left alone.
            if (candidate is IMonitorable monitorable && monitorable.Monitor != null)
            {
                if (IsMonitoringOn)
                {
                    monitorable.Monitor.Start();
                }
                else
                {
                    monitorable.Monitor.Stop();
                }
            }
        }

        public IList<IConnection> GetConnections()
        {
            ThrowIfDisposed();
            List<IConnection> connections = new List<IConnection>();
            // Gathers keys from the ISO 15765, CAN, ISO 13400 and ISO 14229 maps plus the APCI
            // holder; Distinct removes the repeats that stacked layers on one connection produce.
            connections.AddRange(iso157652List.Keys);
            connections.AddRange(isoCanConnectionList.Keys);
            connections.AddRange(iso13400List.Keys);
            connections.AddRange(iso14229List.Keys);
            if (isApciOpen)
            {
                connections.Add(apciConnection);
            }
            return connections.Distinct().ToList();
        }

        internal IApciService GetApciCommunication(IConnection connection)
        {
            ThrowIfDisposed();
            using var scope = syncObject.EnterScope();
            // One connection at a time may hold the APCI service. The holder gets it again; any
            // other connection gets APCIBusyByOtherConnectionException while it is held.
            if (isApciOpen)
            {
                if (apciConnection.Equals(connection))
                {
                    return ApciService;
                }
                else
                {
                    throw new APCIBusyByOtherConnectionException();
                }
            }
            else if (connection.Protocol is SaeJ1587)
            {
                // isApciOpen stays false until UseRp1210Communication returns, so if that call
                // throws the service stays unclaimed and a later call can try again.
                isApciOpen = false;
                ApciService.UseRp1210Communication(connection, ApciPassword.apciPW);
                apciConnection = connection;
                Subscribe(connection);
                isApciOpen = true;

                return ApciService;
            }
            else
            {
                // While the service is free, any protocol other than SAE J1587 is rejected.
                throw log.Error(new ConnectionException($"{"This type of connection can't be used with TEA2 (APCI). Connection:"} {connection}"));
            }
        }


        /// <summary>
        /// Set by the constructor and replaceable through the ICommunicationBroker property.
        /// </summary>
        internal IApciService ApciService { get; set; }

        public void SetTransferDataMaxMaxBlockSize(int transferDataMaxBlockSize)
        {
            ThrowIfDisposed();
            // Zero or a negative value clears the cap. For example, 0 and -1 give null, while 2048
            // gives a cap of 2048.
            this.transferDataMaxBlockSize = transferDataMaxBlockSize <= 0 ? default(int?) : transferDataMaxBlockSize;
        }

        public int GetMaxPossibleMessageLength(IDiagnosticServices applicationLayer, ulong maxEcuBlockLength)
        {
            // Clamping first keeps the cast to int from wrapping to a negative value.
            if (maxEcuBlockLength > int.MaxValue)
            {
                maxEcuBlockLength = int.MaxValue;
            }

            // The result is the smallest of the network layer's MaxMessageLength, the ECU block
            // length and the optional cap. Example: 5,000,000,000 is clamped to int.MaxValue; with
            // MaxMessageLength 4095 and a cap of 1024 the result is 1024, and with no cap it is
            // 4095.
            int maximumBlockLength = (int)maxEcuBlockLength;

            // An unregistered application layer gives a null connection, which
            // GetIso157652Internal rejects in its null check.
            IConnection connection = GetConnection(applicationLayer);
            int maxMessageLength = GetIso157652Internal(connection).MaxMessageLength;
            if (this.transferDataMaxBlockSize.HasValue)
            {
                return Math.Min(Math.Min(maxMessageLength, maximumBlockLength),
                                this.transferDataMaxBlockSize.Value);
            }
            else
            {
                return Math.Min(maxMessageLength, maximumBlockLength);
            }
        }

        #region ICommunicationBroker Members

        bool ICommunicationBroker.IsOpen
        {
            // The explicit ICommunicationBroker members below forward straight to the Internal
            // methods of the same name, without the ApiAuthorizer checks done by the public
            // wrappers.
            get { return IsOpen; }
        }

        IApciService ICommunicationBroker.ApciService
        {
            get { return ApciService; }
            set { ApciService = value; }
        }

        IApciService ICommunicationBroker.GetApciCommunication(IConnection connection)
        {
            return GetApciCommunication(connection);
        }

        IIso13400Tcp ICommunicationBroker.GetIso13400Tcp(IConnection connection)
        {
            return GetIso13400Tcp(connection);
        }

        IDiagnosticServices ICommunicationBroker.GetIso14229Internal(IConnection connection)
        {
            return GetIso14229Internal(connection);
        }

        IEmissionsRelatedDiagnosticServices ICommunicationBroker.GetIso15031Internal(IConnection connection)
        {
            return GetIso15031Internal(connection);
        }

        ICommunicationServices ICommunicationBroker.GetIso157652Internal(IConnection connection)
        {
            return GetIso157652Internal(connection);
        }

        ILogicalLinkControlServices ICommunicationBroker.GetIsoCanInternal(IConnection connection)
        {
            return GetIsoCanInternal(connection);
        }

        ILogicalLinkControlServices ICommunicationBroker.GetIsoCanChildInternal(IConnection connection)
        {
            return GetIsoCanChildInternal(connection);
        }

        IDiagnosticServices ICommunicationBroker.CheckForIso14229Internal(IConnection connection)
        {
            return CheckForIso14229Internal(connection);
        }

        IEmissionsRelatedDiagnosticServices ICommunicationBroker.CheckForIso15031Internal(IConnection connection)
        {
            return CheckForIso15031Internal(connection);
        }

        ICommunicationServices ICommunicationBroker.CheckForIso157652Internal(IConnection connection)
        {
            return CheckForIso157652Internal(connection);
        }

        ILogicalLinkControlServices ICommunicationBroker.CheckForIsoCanInternal(IConnection connection)
        {
            return CheckForIsoCanInternal(connection);
        }

        ILogicalLinkControlServices ICommunicationBroker.CheckForIsoCanChildInternal(IConnection connection)
        {
            return CheckForIsoCanChildInternal(connection);
        }

        bool ICommunicationBroker.FreeIsoCanInternal(ILogicalLinkControlServices dlHandler)
        {
            return FreeIsoCanInternal(dlHandler);
        }

        void ICommunicationBroker.AddMock(IDiagnosticServices appLayer, IConnection connection, ICommunicationServices nwLayer)
        {
            AddMock(appLayer, connection, nwLayer);
        }

        void ICommunicationBroker.AddMock(IEmissionsRelatedDiagnosticServices appLayer, IConnection connection)
        {
            AddMock(appLayer, connection);
        }

        #endregion
    }
}
