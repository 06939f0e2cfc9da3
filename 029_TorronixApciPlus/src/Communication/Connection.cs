/*
 * Represents one open link to an adapter for one protocol, and manages child connections on the
 * same adapter under other protocols. Construction clones the given settings twice, keeping one
 * copy as the original and one as the live settings, applies the live settings, then registers
 * with AddressManager. ConnectChild reuses one child per protocol and counts its users, while
 * FreeChild closes a child only when that count reaches zero. ApplySettings pushes the parent's
 * bus speed into each child before applying, and Close raises Closing, closes children,
 * disconnects the adapter, disposes Info, raises Closed, then clears references.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication
{
    public class Connection : IConnection, ILogConnection, IDisposable
    {
        /// <summary>
        /// Set only by the four-argument constructor; Close then skips the log scope, the
        /// destroyed-connection notice and setting isClosed.
        /// </summary>
        private readonly bool doNotLog;
        /// <summary>
        /// Kept apart from the live settings so OriginalBusSpeed still reports the starting bus
        /// speed after later changes.
        /// </summary>
        private IConnectionSettings originalSettings;
        private IConnectionSettings settings;
        private bool isClosed;
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Connection)));
        /// <summary>
        /// Shared by all instances and incremented only by the logging constructor, so the first
        /// such connection is #1 and unlogged ones keep Number 0.
        /// </summary>
        private static int ConnectionCount = 0;
        /// <summary>
        /// Number of callers holding this connection as a child; the parent changes it, and
        /// FreeChild closes the child when it drops to zero.
        /// </summary>
        private int childUserCount;
        /// <summary>
        /// Keyed by protocol, so a parent holds at most one child per protocol.
        /// </summary>
        private SortedList<IProtocol, Connection> childConnections;

        /// <summary>
        /// Only used by Adx UI to be able to reset the bus speed in a shared channel (back to <see cref="OriginalBusSpeed">OriginalBusSpeed</see>).
        /// </summary>
        public uint OriginalBusSpeed
        {
            get
            {
                return originalSettings.AdapterSettings.BusSpeed;
            }
        }

        internal Connection(IAdapter adapter, IConnectionInfo info, IConnectionSettings settings)
        {
            using (log.privateLog.Constructor())
            {
                // Pre-increment means the first logged connection gets Number 1.
                Number = ++ConnectionCount;
                CreateConnection(adapter, info, settings);
                log.State(GetOpenLogString());

                // The application log is told only after CreateConnection finished, so it sees a
                // fully set up connection.
                ApplicationLog.Instance.InformNewConnection(this);
            }
        }

        private void CreateConnection(IAdapter adapter, IConnectionInfo info, IConnectionSettings settings)
        {
            // Separate clones keep the caller's object, the recorded original and the live
            // settings from sharing one instance.
            originalSettings = settings.Clone();
            Adapter = adapter;
            Info = info;

            // Lets an info object such as DefaultConnectionInfo point back to the connection that
            // owns it.
            if (info is IParentConnection parentConnection)
            {
                parentConnection.Connection = this;
            }

            this.settings = settings.Clone();
            // Runs while childConnections is still null, so the child loops in ApplySettings are
            // skipped on this first application.
            ApplySettings();
            childConnections = new SortedList<IProtocol, Connection>();
            // This registration is undone by Dispose, not by Close.
            AddressManager.Add(this);
        }

        internal Connection(IAdapter adapter, IConnectionInfo info, IConnectionSettings settings, bool doNotLog)
        {
            // Number is never assigned on this path, so it stays 0.
            this.doNotLog = doNotLog;
            CreateConnection(adapter, info, settings);
        }

        public int Number
        { get; private set; }

        public string Name 
        {
            get
            {
                return string.Format("{0}#{1}", GetShortAdapterName(), Number);
            }
        }

        private string GetShortAdapterName()
        {
            string result = null;
            if (Adapter != null)
            {
                // Uses the first space-separated word of the adapter name; e.g. adapter "Box 2" on
                // connection 3 gives Name "Box#3".
                result = Adapter.Name.Split(' ').FirstOrDefault();
            }

            // After Close, Adapter is null, so Name falls back to this placeholder.
            return result ?? "XXXX";
        }

        public override string ToString()
        {
            return GetConnectionString(includeAdapterVersion: false);
        }

        private string GetConnectionString(bool includeAdapterVersion = false)
        {
            var builder = new StringBuilder();
            // Adapter versions are fetched only for the open log line, because getting them calls
            // into the adapter.
            builder.AppendFormat("{0} = [{1}{2}, protocol={3}", Name, GetAdapterString(), includeAdapterVersion ? GetAdapterVersionString() : "", ObjectToString(Protocol));

            AddAdapterInformation(builder);

            builder.Append(']');

            return builder.ToString();
        }

        private string GetAdapterVersionString()
        {
            var versionString = GetAdapterVersions(Adapter);
            if (!string.IsNullOrEmpty(versionString))
            {
                return string.Format(" ({0})", versionString);
            }

            return "";
        }

        private void AddAdapterInformation(StringBuilder builder)
        {
            // IP protocols add remote addresses and the network card; CAN protocols add bus speed,
            // channel, pins and info; any other protocol adds nothing.
            if (IsIpProtocol)
            {
                var remoteIpString = GetRemoteIpAddressesString();
                if (!string.IsNullOrEmpty(remoteIpString))
                {
                    builder.AppendFormat(", {0}", remoteIpString);
                }

                if (Adapter is INicAdapter nicAdapter)
                {
                    var networkAdapterString = GetIpAdapterDescription(nicAdapter);
                    builder.AppendFormat(", nic=\"{0}\"", networkAdapterString);
                }
            } 
            else if(IsCanProtocol)
            {
                builder.AppendFormat(", busspeed={0}{1}", GetBusSpeedString(), GetSettingsInfo());

                var infoString = ObjectToString(Info);
                if (!string.IsNullOrEmpty(infoString))
                {
                    builder.AppendFormat(", info={0}", infoString);
                }
            }
        }

        private bool IsCanProtocol
        {
            get
            {
                return Protocol == Iso11898DataLinkLayer.Protocol ||
                    Protocol == Iso15765NetworkLayer.Protocol;
            }
        }

        private bool IsIpProtocol
        {
            get
            {
                return Protocol == Iso13400NetworkLayer.Protocol ||
                    Protocol == Iso13400UdpIPv4.Protocol ||
                    Protocol == Iso13400UdpIPv6.Protocol;
            }
        }

        private string GetOpenLogString()
        {
            return GetConnectionString(includeAdapterVersion:true);
        }

        private string GetAdapterVersions(IAdapter adapter)
        {
            // Any exception from the version queries yields an empty string, so the description is
            // still built, just without versions.
            if (adapter is IDetailedVersion detailedVersionAdapter)
            {
                try
                {
                    return string.Format(
                        "Dll:{0}, FW:{1}",
                        detailedVersionAdapter.GetDllFileVersion(this),
                        detailedVersionAdapter.GetFirmwareVersion(this)
                    );
                }
                catch
                {
                    return "";
                }
            }
            return "";
        }

        private string GetRemoteIpAddressesString()
        {
            if (settings.CommunicationSettings is IIpCommunicationSettings ipSettting)
            {
                var remoteIpAddresses = ipSettting.RemoteIpAddresses;
                // One address prints as remote-IP=(a), two or more as remoteIPs=(a, b), and none
                // adds nothing.
                var count = remoteIpAddresses.Count();
                if (count == 1)
                {
                    return "remote-IP=(" + remoteIpAddresses.Single() + ")";
                }
                else if(count > 1)
                {
                    var builder = new StringBuilder("remoteIPs=(");
                    bool first = true;
                    foreach(var remoteIp in remoteIpAddresses)
                    {
                        if (!first)
                        {
                            builder.Append(", ");
                        }
                        first = false;
                        builder.Append(remoteIp.ToString());
                    }
                    builder.Append(')');

                    return builder.ToString();
                }
            }
            return "";
        }

        private string ObjectToString(object obj)
        {
            if (obj != null)
            {
                return obj.ToString();
            }
            return "null";
        }

        private string GetBusSpeedString()
        {
            if (Settings.AdapterSettings == null)
            {
                return "null";
            }

            return Settings.AdapterSettings.BusSpeed.ToString();
        }

        private static string GetIpAdapterDescription(INicAdapter ipAdapter)
        {
            return ipAdapter.NetworkInterface?.Description;
        }

        private string GetAdapterString()
        {
            // When the communication settings are not IP settings, CheckIpVersion returns false
            // and the adapter's plain ToString is used.
            if (Adapter is IIpAdapter ipAdapter && 
                CheckIpVersion(out IpVersion ipVersion))
            {
                return ipAdapter.ToString(ipVersion);
            }
            else
            {
                return ObjectToString(Adapter);
            }
        }

        private bool CheckIpVersion(out IpVersion ipVersion)
        {
            if (settings.CommunicationSettings is IIpCommunicationSettings ipSettings)
            {
                ipVersion = ipSettings.IpVersion;
                return true;
            }
            ipVersion = IpVersion.V4;
            return false;
        }

        private string GetSettingsInfo()
        {
            if (Settings == null)
            {
                return "";
            }

            // Appends only the parts that are present, e.g. ", Ch=1" then the communication
            // settings text after a comma.
            StringBuilder builder = new StringBuilder();
            if (settings.AdapterSettings.Channel.HasValue)
            {
                builder.AppendFormat(", Ch={0}", settings.AdapterSettings.Channel.Value);
            }
            if (settings.AdapterSettings.PinSelection != null)
            {
                builder.AppendFormat(", PinSelection={0}", settings.AdapterSettings.PinSelection);
            }
            var commSettings = Settings.ToString();
            if (commSettings.Length > 0)
            {
                builder.Append(", ");
                builder.Append(commSettings);
            }
            return builder.ToString();
        }

        public IHardwareStatus GetHardwareStatus()
        {
            return Adapter.GetHardwareStatus(this);
        }

        /// <summary>
        /// Adapter connected to.
        /// </summary>
        public IAdapter Adapter
        { get; internal set; }

        /// <summary>
        /// The protocol in use.
        /// </summary>
        public IProtocol Protocol
        {
            get
            {
                // Null once Close has cleared the settings.
                return settings?.CommunicationSettings.AdapterProtocol;
            }
        }

        /// <summary>
        /// Protocol specific connection information.
        /// </summary>
        public IConnectionInfo Info
        { get; private set; }

        /// <summary>
        /// Setting that are applied to the adapter and protocol.
        /// </summary>
        public IConnectionSettings Settings
        {
            get
            {
                return settings;
            }
        }

        public event ConnectionClosedDelegate Closed;

        public event ConnectionClosedDelegate Closing;

        public event HardwareNotRespondingDelegate HardwareNotResponding;

        public event SettingsAppliedDelegate SettingsApplied;

        /// <summary>
        /// Suspend a connection.
        /// </summary>
        public void Suspend()
        {
            // With Info cleared after Close, Suspend returns without doing anything instead of
            // throwing.
            if (Info == null)
            {
                return;
            }

            if (Info is ISuspendable suspending)
            {
                // Suspends this connection first, then each child, and a child throws in turn if
                // its own info cannot be suspended.
                suspending.Suspend(this);
                if (childConnections != null)
                {
                    foreach (var childConnection in childConnections.Values)
                    {
                        childConnection.Suspend();
                    }
                }
            }
            else
            {
                throw new NotSupportedException("Suspend not supported");
            }
        }

        /// <summary>
        /// Resume a suspended connection.
        /// </summary>
        public bool Resume()
        {
            if (Info == null)
            {
                return false;
            }

            if (Info is ISuspendable suspending)
            {
                bool result = suspending.Resume();
                // Children are resumed only if this connection resumed; their results are ignored
                // and only the parent's is returned.
                if (result) 
                { 
                    if (childConnections != null)
                    {
                        foreach (var childConnection in childConnections.Values)
                        {
                            childConnection.Resume();
                        }
                    }
                }
                return result;
            }
            else
            {
                throw new NotSupportedException("Resume not supported");
            }
        }

        /// <summary>
        /// Applies the settings to the current connection and all child connections, if existing. Also informs subscribers via <see cref="SettingsApplied"/> event.
        /// </summary>
        public void ApplySettings()
        {
            // Children take the parent's bus speed before anything is applied, so every connection
            // on the adapter is applied with one speed.
            if (childConnections is not null)
            {
                foreach (var childConnection in childConnections.Values)
                {
                    if (childConnection.Settings.AdapterSettings.BusSpeed != Settings.AdapterSettings.BusSpeed)
                    {
                        childConnection.Settings.AdapterSettings.BusSpeed = Settings.AdapterSettings.BusSpeed;
                    }
                }
            }

            // The parent is applied before its children, and SettingsApplied fires only after all
            // of them.
            Settings.ApplySettings(this);

            if (childConnections is not null)
            {
                foreach(var childConnection in childConnections.Values)
                {
                    childConnection.ApplySettings();
                }
            }

            SettingsApplied?.Invoke(this);
        }

        public bool IsChildConnection
        {
            get { return Parent != null; }
        }

        internal Connection GetChildConnection(IProtocol protocol)
        {
            // Returns null when no child exists for the protocol.
            return childConnections.GetValueOrDefault(protocol);
        }

        public IConnectionInfo ConnectChild(IProtocol protocol)
        {
            // Starts from the adapter's default settings for the protocol, with the parent's
            // current bus speed copied in.
            IAdapterSettings settings = Adapter.GetDefaultAdapterSettings(protocol);
            settings.BusSpeed = Settings.AdapterSettings.BusSpeed;
            return ConnectChild(protocol, settings);
        }

        public IConnectionInfo ConnectChild(IProtocol protocol, IAdapterSettings settings)
        {
            // A child cannot have children of its own, so the request returns null.
            if (IsChildConnection)
            {
                return null;
            }
            else if (Protocol == protocol)
            {
                // Asking for the connection's own protocol returns its own info without counting a
                // user.
                return Info;
            }
            else
            {
                // An existing child is shared and its user count goes up; e.g. two callers give
                // count 2, and two FreeChild calls are needed before it closes.
                if (childConnections.TryGetValue(protocol, out Connection childConnection))
                {
                    IncrementChildUserCount(childConnection);
                    return childConnection.Info;
                }

                // Only a Connection result is adopted; any other IConnection, or null, ends in a
                // null return.
                if (Adapter.Connect(protocol, settings) is Connection connection)
                {
                    childConnections.Add(protocol, connection);
                    connection.Parent = this;
                    IncrementChildUserCount(connection);
                    return connection.Info;
                }
            }
            return null;
        }

        public void AddChildConnection(IConnection childConnection)
        {
            if (IsChildConnection)
            {
                return;
            }

            var protocol = childConnection.Protocol;
            // If a child is already registered for that protocol, the given connection is neither
            // adopted nor counted.
            if (childConnections.ContainsKey(protocol))
            {
                return;
            }

            if (childConnection is Connection connection)
            {
                childConnections.Add(protocol, connection);
                connection.Parent = this;
                IncrementChildUserCount(connection);
            }
        }

        private void IncrementChildUserCount(Connection childConnection)
        {
            childConnection.childUserCount++;
            log.privateLog.Trace("Incremented child user count to {0}", childConnection.childUserCount);
        }

        private void DecrementChildUserCount(Connection childConnection)
        {
            childConnection.childUserCount--;
            log.privateLog.Trace("Decremented child user count to {0}", childConnection.childUserCount);
        }

        /// <summary>
        /// Close the connection.
        /// </summary>
        public void Close()
        {
            // Unlogged connections close without the log scope, the destroyed-connection notice,
            // or marking isClosed.
            if (doNotLog)
            {
                DoClose();
            }
            else
            {
                using (log.privateLog.Method("Close"))
                {
                    ApplicationLog.Instance.InformDestroyedConnection(this);

                    DoClose();
                }
                // Set only after DoClose returns; an exception from it leaves isClosed false.
                isClosed = true;
            }
        }

        private void DoClose()
        {
            // Closing fires while Adapter, Info and settings are still set, so subscribers can
            // read them; Closed fires after the disconnect but before Clear.
            NotifyClosingToSubscribers();

            if (childConnections is not null)
            {
                foreach (var childConnection in childConnections.Values)
                {
                    // Each child is closed whatever its user count, and the list is emptied only
                    // after the loop, since removing entries while enumerating would throw.
                    childConnection.Close();
                }
                childConnections.Clear();
            }

            Adapter?.Disconnect(this);
            Info?.Dispose();

            NotifyClosedToSubscribers();

            // Clearing last makes Adapter, Info and Protocol null, so a later Close skips the
            // disconnect and dispose calls.
            Clear();
        }

        private void NotifyClosedToSubscribers()
        {
            Closed?.Invoke(this);
        }

        private void NotifyClosingToSubscribers()
        {
            Closing?.Invoke(this);
        }

        /// <summary>
        /// Parent connection of logic message layer
        /// </summary>
        internal Connection Parent { get; private set; }

        /// <summary>
        /// Free a childConnection that was connected with Connect.
        /// </summary>
        internal bool FreeChild(Connection childConnection)
        {
            // Only connections adopted by a parent have a user count to drop.
            if (!childConnection.IsChildConnection)
            {
                return false; // Can't close this type of connection;
            }
            DecrementChildUserCount(childConnection);
            // The child is removed and closed only when its last user frees it, and only then does
            // this return true.
            if (childConnection.childUserCount == 0)
            { 
                childConnections.Remove(childConnection.Protocol);
                childConnection.Close();
                return true;
            }
            return false;
        }

        public void Dispose()
        {
            // Close does not unregister from AddressManager; only Dispose does.
            Close();
            AddressManager.Remove(this);
        }

        private void Clear()
        {
            Adapter = null;
            Info = null;
            settings = null;
        }

        public void OnHardwareNotResponding()
        {
            HardwareNotResponding?.Invoke();
        }

        public bool IsConnectionDisposed()
        {
            // Reflects only closes of logged connections, since Close sets the flag only on that
            // path.
            return isClosed;
        }
    }
}
