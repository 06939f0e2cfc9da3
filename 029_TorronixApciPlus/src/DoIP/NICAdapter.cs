/*
 * Provides DoIP tester access over one local network interface: it opens ISO 13400 connections
 * through a connection-info factory and runs UDP clients that send vehicle identification, entity
 * status and power mode requests and raise UdpReceived for each DoIP message parsed from a reply.
 * The UDP clients, traffic logs and UDP connections sit in two-slot arrays, where GetIndex maps
 * IPv4 to slot 0 and IPv6 to slot 1; start, send, receive and close all share these slots.
 * StartUdpListener has to run for a version before requests on that version are sent, because
 * sending quietly does nothing when no client exists. Each client re-queues its own receive after
 * handling a datagram. The helper classes format UDP log lines, supply fixed adapter settings and
 * choose the connection info for a protocol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.DoIP
{
    /// <summary>
    /// Adapter for one NetworkInterface that serves both TCP-style DoIP connections, through
    /// infoFactory, and per-IP-version UDP discovery traffic.
    /// </summary>
    public class NicAdapter : InternalAdapter, IDoipAdapter, IIpAdapter, INicAdapter, IDisposable
    {
        #region Members

        /// <summary>
        /// Creates the connection info for each Connect call and decides IsDoipEntity; Equals
        /// compares its runtime type, so two adapters on the same NIC with different factory types
        /// are unequal.
        /// </summary>
        private protected readonly IDoipConnectionInfoFactory infoFactory;
        /// <summary>
        /// Set on the first Dispose so a later call does no work.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// When non-null, Name, Description and both ToString overloads return the parent's values
        /// instead of this adapter's own.
        /// </summary>
        private readonly IAdapter parentAdapter;

        /// <summary>
        /// Assigned to IpV6MulticastAddress by the constructor and parsed again on each use, both
        /// for joining the group and as the destination of IPv6 requests.
        /// </summary>
        public const string DefaultIpV6MulticastAddress = "ff02::2";

        #endregion

        #region Events

        /// <summary>
        /// Invoked on the socket callback thread, once per DoIP message parsed; a datagram holding
        /// several messages raises it several times in order.
        /// </summary>
        public event UdpReceiveHandler UdpReceived;

        #endregion

        #region Properties

        /// <summary>
        /// Read by every address lookup and UDP start; Dispose sets it to null.
        /// </summary>
        protected virtual NetworkInterface nic { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Public entry point: tester-side connection infos and no parent adapter.
        /// </summary>
        public NicAdapter(NetworkInterface nic) : this(new TesterConnectionInfoFactory(), nic)
        {

        }

        /// <summary>
        /// Same as the public constructor, but naming, description and ToString are delegated to
        /// parentAdapter.
        /// </summary>
        internal NicAdapter(NetworkInterface nic, IAdapter parentAdapter) : this(new TesterConnectionInfoFactory(), nic, parentAdapter)
        {


        }

        /// <summary>
        /// Lets a caller supply its own factory (for example an entity-side one) with no parent.
        /// </summary>
        internal NicAdapter(IDoipConnectionInfoFactory infoFactory, NetworkInterface nic) : this(infoFactory, nic, null)
        {
        }

        /// <summary>
        /// Slot 0 holds IPv4 and slot 1 holds IPv6, as GetIndex decides. These clients are bound to
        /// port 13400 and are only created when EnableUdpDiscovery is true.
        /// </summary>
        private readonly UdpClient[] udpDiscovery = new UdpClient[2];
        /// <summary>
        /// Clients bound to port 0, so the OS picks a free port; they are created when discovery
        /// mode is off.
        /// </summary>
        private readonly UdpClient[] udpTestEquipmentRequest = new UdpClient[2];
        /// <summary>
        /// One traffic log per IP version, created together with that version's UDP connection and
        /// written on each send and receive.
        /// </summary>
        private readonly BothLogs[] udpTrafficLog = new BothLogs[2];
        /// <summary>
        /// The connection returned by StartUdpListener; CloseUdp closes it together with the
        /// clients.
        /// </summary>
        private readonly IConnection[] udpConnection = new Connection[2];

        /// <summary>
        /// Stores the dependencies and sets the IPv6 multicast address to its default; no socket is
        /// opened until StartUdpListener.
        /// </summary>
        internal NicAdapter(IDoipConnectionInfoFactory infoFactory, NetworkInterface nic, IAdapter parentAdapter)
        {
            this.infoFactory = infoFactory;
            this.nic = nic;
            this.parentAdapter = parentAdapter;
            IpV6MulticastAddress = DefaultIpV6MulticastAddress;
        }

        /// <summary>
        /// The cast requires the connection to implement ILogConnection, otherwise an
        /// InvalidCastException is thrown; the logger name is derived from that connection.
        /// </summary>
        private static BothLogs CreateLog(IConnection connection)
        {
            DoubleLog doubleLog = new DoubleLog(ApplicationLog.GetDoipCommunicationLoggerName((ILogConnection)connection));

            return new BothLogs(doubleLog);
        }

        /// <summary>
        /// Standard dispose pattern: managed cleanup (closing both UDP slots) only happens when
        /// called with disposing true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Placed in the overloading method to be overrideable in inherited implementations
                    CloseUdp();

                    // Set dependencies to null.
                    nic = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Closes UDP on both versions and suppresses finalization; calling it twice is harmless
        /// because of disposedValue.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Name and description

        /// <summary>
        /// Fixed name used when no parent adapter is set.
        /// </summary>
        private static string OriginalName
        {
            get
            {
                return "NIC Adapter";
            }
        }

        public virtual string Name
        {
            get
            {
                if (parentAdapter == null)
                {
                    return OriginalName;
                }

                return parentAdapter.Name;
            }
        }

        internal string OriginalDescription
        {
            get
            {
                // Example: a tester on a NIC with both stacks gives "DoIP on <NIC description>.
                // Type: Tester. <IPv4>, <IPv6>".
                return $"DoIP on {NetworkInterface.Description}. Type: {(IsDoipEntity ? "DoIP Entity" : "Tester")}. {GetIpAddressesString()}";
            }
        }

        public virtual string Description
        {
            get
            {
                if (parentAdapter == null)
                {
                    return OriginalDescription;
                }

                return parentAdapter.Description;
            }
        }

        /// <summary>
        /// Comes from the factory, so the constructor overloads that use
        /// TesterConnectionInfoFactory always report false.
        /// </summary>
        public bool IsDoipEntity
        {
            get { return infoFactory.IsDoipEntityCreator; }
        }

        public string NetworkInterfaceDescription
        {
            get
            {
                return NetworkInterface.Description;
            }
        }

        /// <summary>
        /// Joins the IPv4 and IPv6 addresses with ", " only when the NIC supports both; with only
        /// one stack the string holds a single address, and with neither it is empty.
        /// </summary>
        private string GetIpAddressesString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            //Add ipv4
            if (nic.Supports(NetworkInterfaceComponent.IPv4))
            {
                stringBuilder.Append(GetIpV4Address());
            }

            // Add ipv6 string
            if (nic.Supports(NetworkInterfaceComponent.IPv6))
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(GetIpV6Address());
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Any IpVersion value other than V4 or V6 falls back to the IPv4 address.
        /// </summary>
        public IPAddress GetIpAddress(IpVersion ipVersion)
        {
            return ipVersion switch
            {
                IpVersion.V4 => GetIpV4Address(),
                IpVersion.V6 => GetIpV6Address(),
                _ => GetIpV4Address(),
            };
        }

        /// <summary>
        /// A new NicHolder is built for each call, so the address is looked up from nic every time
        /// instead of being cached.
        /// </summary>
        private IPAddress GetIpV4Address()
        {
            NicHolder holder = new NicHolder(nic, IpVersion.V4);

            return holder.Ip;
        }

        private IPAddress GetIpV6Address()
        {
            NicHolder holder = new NicHolder(nic, IpVersion.V6);

            return holder.Ip;
        }

        #endregion

        #region IAdapter Members

        /// <summary>
        /// Only the network-layer protocol is listed, although Connect also accepts the two UDP
        /// protocols.
        /// </summary>
        public IProtocol[] Protocols
        {
            get { return new IProtocol[] { Iso13400NetworkLayer.Protocol }; }
        }

        public NetworkInterface NetworkInterface
        {
            get
            {
                return nic;
            }
        }

        /// <summary>
        /// The three shorter overloads fill in default adapter and/or communication settings and
        /// funnel into Connect(IConnectionSettings).
        /// </summary>
        public IConnection Connect(IProtocol protocol)
        {
            return Connect(new ConnectionSettings(GetDefaultAdapterSettings(protocol), GetDefaultCommunicationSettings(protocol)));
        }

        public IConnection Connect(IProtocol protocol, IAdapterSettings settings)
        {
            return Connect(new ConnectionSettings(settings, GetDefaultCommunicationSettings(protocol)));
        }

        public IConnection Connect(ICommunicationSettings commSettings)
        {
            return Connect(new ConnectionSettings(GetDefaultAdapterSettings(commSettings.AdapterProtocol), commSettings));
        }

        public virtual IConnection Connect(IConnectionSettings settings)
        {
            IProtocol protocol = settings.CommunicationSettings.AdapterProtocol;

            // Rejects any protocol that is not one of the three ISO 13400 variants before the
            // factory is asked for an info.
            if (protocol is not Iso13400NetworkLayer and not Iso13400UdpIPv4 and not Iso13400UdpIPv6)
            { throw new ArgumentException("Protocol must be ISO 13400"); }

            IConnectionInfo info = infoFactory.CreateInfo(settings);
            IConnection conn = new Connection(this, info, settings);
            // Only carriers implementing IDoipCarrier are started here; any other info yields a
            // connection with nothing started.
            if (info.Carrier is IDoipCarrier carrier)
            {
                carrier.Start();
            }
            return conn;
        }

        /// <summary>
        /// Closes only the carrier; the connection object itself is not closed by this method.
        /// </summary>
        public void Disconnect(IConnection connection)
        {
            if (connection.Info.Carrier is IDoipCarrier carrier)
            {
                carrier.Close();
            }
        }

        /// <summary>
        /// All three ISO 13400 protocols share the same settings type; any other protocol throws.
        /// </summary>
        public virtual IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
        {
            if (protocol is Iso13400NetworkLayer or Iso13400UdpIPv4 or Iso13400UdpIPv6)
            {
                return new NicAdapterSettings();
            }
            throw new ArgumentException("Protocol can only be ISO 13400.");
        }

        /// <summary>
        /// Each protocol maps to its own static Default settings; the checks run in order, and
        /// anything unmatched throws.
        /// </summary>
        public virtual ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
        {
            if (protocol is Iso13400NetworkLayer)
            {
                return DoipDirectCommunicationSetting.Default;
            }
            else if (protocol is Iso13400UdpIPv4 ipV4)
            {
                return Iso13400UdpIPv4Settings.Default;
            }
            else if (protocol is Iso13400UdpIPv6 ipV6)
            {
                return Iso13400UdpIPv6Settings.Default;
            }
            throw new ArgumentException("Protocol can only be ISO 13400.");
        }

        /// <summary>
        /// Reports Available without checking the interface, and always clears the exception.
        /// </summary>
        public Availability Ping(out Exception exception)
        {
            exception = null;
            return Availability.Available;
        }

        public IAdapterStatus Ping()
        {
            return new AdapterStatus(Availability.Available);
        }

        #endregion

        #region IDoipAdapter Members

        /// <summary>
        /// Delegates to the factory, which for the tester factory yields null unless the carrier is
        /// an IIso13400NetworkLayer.
        /// </summary>
        public virtual IHardwareStatus GetHardwareStatus(IConnection connection)
        {
            return infoFactory.GetHardwareStatus(connection);
        }

        #endregion

        #region IAdapter Members

        /// <summary>
        /// Equal only for another NicAdapter on the same NetworkInterface reference with the same
        /// factory type; parentAdapter is not compared.
        /// </summary>
        public bool Equals(IAdapter other)
        {
            if (other is not NicAdapter)
            {
                return false;
            }

            NicAdapter adapter = other as NicAdapter;

            if (nic != adapter.nic)
            {
                return false;
            }
            return infoFactory.GetType() == adapter.infoFactory.GetType();
        }

        #endregion

        #region ToString()

        public override string ToString()
        {
            if (parentAdapter == null)
                return OriginalToString();

            return parentAdapter.ToString();
        }

        /// <summary>
        /// Example: a tester gives "DoIP-Tester(&lt;IPv4&gt;, &lt;IPv6&gt;)" from the same address
        /// string as the description.
        /// </summary>
        internal string OriginalToString()
        {
            return $"DoIP-{(IsDoipEntity ? "Entity" : "Tester")}({GetIpAddressesString()})";
        }

        #endregion

        #region IIpAdapter Members

        internal string OriginalToString(IpVersion ipVersion)
        {
            return $"DoIP-{(IsDoipEntity ? "Entity" : "Tester")}({GetIpAddress(ipVersion)})";
        }

        /// <summary>
        /// With a parent adapter the IP version is ignored and the parent's plain ToString is
        /// returned.
        /// </summary>
        public virtual string ToString(IpVersion ipVersion)
        {
            if (parentAdapter == null)
                return OriginalToString(ipVersion);

            return parentAdapter.ToString();
        }

        /// <summary>
        /// Always reports configuration A; both overloads ignore their arguments.
        /// </summary>
        public virtual DoipConfiguration GetDoipConfiguration()
        {
            return DoipConfiguration.EthernetConfigurationA;
        }

        public virtual DoipConfiguration GetDoipConfiguration(IConnection connection)
        {
            return DoipConfiguration.EthernetConfigurationA;
        }

        public virtual void SetDoipConfiguration(DoipConfiguration configuration)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Routes to the virtual overload, so it throws NotSupportedException unless a subclass
        /// overrides SetDoipConfiguration(DoipConfiguration).
        /// </summary>
        public void SetDoipConfiguration(IConnection connection, DoipConfiguration configuration)
        {
            SetDoipConfiguration(configuration);
        }

        /// <summary>
        /// Activation line access is not supported on a plain NIC; all four members throw.
        /// </summary>
        public ActivationLineState GetActivationLine()
        {
            throw new NotSupportedException();
        }

        public ActivationLineState GetActivationLine(IConnection connection)
        {
            throw new NotSupportedException();
        }

        public void SetActivationLine(ActivationLineState state)
        {
            throw new NotSupportedException();
        }

        public void SetActivationLine(IConnection connection, ActivationLineState state)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The version-less overloads always return the IPv4 address.
        /// </summary>
        public IPAddress GetIpAddress()
        {
            return GetIpV4Address();
        }

        public IPAddress GetIpAddress(IConnection connection)
        {
            return GetIpAddress();
        }

        /// <summary>
        /// Addresses come from the NIC and cannot be set through the adapter.
        /// </summary>
        public void SetIpAddress(IPAddress ipAddress)
        {
            throw new NotSupportedException();
        }

        public void SetIpAddress(IConnection connection, IPAddress ipAddress)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Any address family other than InterNetworkV6 is treated as IPv4, so this overload never
        /// throws.
        /// </summary>
        private static int GetIndex(IPEndPoint endPoint)
        {
            return GetIndex(endPoint.AddressFamily == AddressFamily.InterNetworkV6 ? IpVersion.V6 : IpVersion.V4);
        }

        /// <summary>
        /// Unlike GetProtocol, an unknown version throws here instead of defaulting.
        /// </summary>
        private static int GetIndex(IpVersion ipVersion)
        {
            return ipVersion switch
            {
                IpVersion.V4 => 0,
                IpVersion.V6 => 1,
                _ => throw new ArgumentOutOfRangeException(nameof(ipVersion)),
            };
        }

        #endregion

        #region UDP

        /// <summary>
        /// Static, so it is shared by all adapters; it is read only when StartUdpListener runs, so
        /// changing it affects the next start, not running listeners.
        /// </summary>
        public static bool EnableUdpDiscovery { get; set; }

        /// <summary>
        /// Closes the existing clients for this version first, so calling it again replaces the
        /// listener instead of adding a second one on the same slot.
        /// </summary>
        public virtual IConnection StartUdpListener(IpVersion ipVersion)
        {
            CloseUdp(ipVersion);

            if (EnableUdpDiscovery)
            {
                return StartUdpListenerDiscoveryPort(ipVersion);
            }
            else
            {
                return StartUdpListenerRandomPort(ipVersion);
            }
        }

        /// <summary>
        /// The connection and log are created before the socket, so the traffic log exists by the
        /// time the first datagram arrives.
        /// </summary>
        private IConnection StartUdpListenerRandomPort(IpVersion ipVersion)
        {
            int index = GetIndex(ipVersion);
            udpConnection[index] = Connect(GetProtocol(ipVersion));
            udpTrafficLog[index] = CreateLog(udpConnection[index]);

            NicHolder nicHolder = new(nic, ipVersion);
            udpTestEquipmentRequest[index] = new UdpClient(nicHolder.Ip.AddressFamily);
            // ReuseAddress is set before Bind; Bind to port 0 lets the OS choose the local port,
            // and replies come back to that port.
            udpTestEquipmentRequest[index].Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udpTestEquipmentRequest[index].Client.Bind(new IPEndPoint(nicHolder.Ip, 0));
            EnableBroadcast(udpTestEquipmentRequest[index], ipVersion);
            StartReceive(udpTestEquipmentRequest[index]);
            return udpConnection[index];
        }

        /// <summary>
        /// Any version other than V4 maps to the IPv6 protocol.
        /// </summary>
        private static IProtocol GetProtocol(IpVersion ipVersion)
        {
            return ipVersion switch
            {
                IpVersion.V4 => Iso13400UdpIPv4.Protocol,
                _ => Iso13400UdpIPv6.Protocol,
            };
        }

        /// <summary>
        /// Same steps as the random-port variant, but binds to 13400, the UDP port ISO 13400 uses
        /// for discovery, so unsolicited announcements to that port are also received.
        /// </summary>
        private IConnection StartUdpListenerDiscoveryPort(IpVersion ipVersion)
        {
            int index = GetIndex(ipVersion);
            udpConnection[index] = Connect(GetProtocol(ipVersion));
            udpTrafficLog[index] = CreateLog(udpConnection[index]);
            NicHolder nicHolder = new(nic, ipVersion);
            udpDiscovery[index] = new UdpClient(nicHolder.Ip.AddressFamily);
            udpDiscovery[index].Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // ReuseAddress lets this bind succeed while another socket on the machine holds port
            // 13400.
            udpDiscovery[index].Client.Bind(new IPEndPoint(nicHolder.Ip, 13400));
            EnableBroadcast(udpDiscovery[index], ipVersion);
            StartReceive(udpDiscovery[index]);
            return udpConnection[index];
        }

        /// <summary>
        /// Wraps the client in a ReceiveState that carries the buffer across callbacks, then starts
        /// the first asynchronous receive.
        /// </summary>
        private void StartReceive(UdpClient udpClient)
        {
            var receiveState = new ReceiveState<UdpClient>(udpClient);
            BeginReceive(receiveState);
        }

        private void BeginReceive(ReceiveState<UdpClient> receiveState)
        {
            receiveState.Receiver.BeginReceive(ReceiveCallback, receiveState);
        }

        /// <summary>
        /// Parsed on every use; a value that is not a valid IP address makes the IPv6 join or send
        /// throw FormatException.
        /// </summary>
        public string IpV6MulticastAddress { get; set; }

        private IPAddress MultcastIpV6Address
        {
            get
            {
                return IPAddress.Parse(IpV6MulticastAddress);
            }
        }

        /// <summary>
        /// IPv6 has no broadcast, so the client joins the multicast group used for requests; IPv4
        /// instead allows sending to the broadcast address.
        /// </summary>
        private void EnableBroadcast(UdpClient udpClient, IpVersion ipVersion)
        {
            if (ipVersion == IpVersion.V6)
            {
                udpClient.JoinMulticastGroup(MultcastIpV6Address);
            }
            else
            {
                udpClient.EnableBroadcast = true;
            }
        }

        /// <summary>
        /// EndReceive fills sender with the remote endpoint. An empty result ends the loop without
        /// re-queuing. Any exception from EndReceive or from re-queuing, such as the one raised
        /// after CloseUdp disposes the client, is caught by the outer handler and ends the loop.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                var receiveState = (ReceiveState<UdpClient>)ar.AsyncState;
                var receiver = receiveState.Receiver;
                IPEndPoint sender = null;
                byte[] bytesRead = receiver.EndReceive(ar, ref sender);
                if (bytesRead == null || bytesRead.Length == 0)
                {
                    //No data received. Presumably socket has ben closed
                    return;
                }
                // Records the received bytes in the state so its Buffer's data range, which
                // DispatchMessage reads, covers them.
                receiveState.AccountForReadBytes(bytesRead);

                try
                {
                    // The log slot is picked by the sender's address family; it is the same slot
                    // as the receiving client because the socket was bound to an address of that
                    // family.
                    int index = GetIndex(sender);
                    udpTrafficLog[index].Traffic(new UdpRcvMessage(sender, bytesRead).ToString());

                    DispatchMessage(receiveState, sender.Address);
                }
                catch
                {
                    // A datagram that fails is dropped, so it is not dispatched again with the next one.
                    receiveState.AccountForProcessedBytes(receiveState.Buffer.DataLength);
                }

                // The next receive is queued only after dispatch returns or fails, so UdpReceived
                // handlers run one datagram at a time per client and a slow handler delays further reads.
                BeginReceive(receiveState);
            }
            catch
            {
                //Stop listening
            }

        }

        /// <summary>
        /// Walks the buffered data from DataIndex to FreeIndex, one DoIP message at a time.
        /// Example: a 52-byte datagram holding messages of 40 and 12 bytes dispatches at index 0,
        /// then 40, and stops at 52. If a message cannot be created from the remaining bytes, the
        /// method returns and those bytes stay unaccounted.
        /// </summary>
        private void DispatchMessage(ReceiveState<UdpClient> receiveState, IPAddress ipAddress)
        {
            Communication.Ethernet.Buffer buffer = receiveState.Buffer;
            int startIndex = buffer.DataIndex;
            int endIndex = buffer.FreeIndex;
            int index = startIndex;
            while (index < endIndex)
            {
                int bytesLeft = endIndex - index;
                var message = DoipReceivedMessage.CreateDoipReceivedMessage(buffer.Array, (uint)index, (uint)bytesLeft, ipAddress);
                if (message == null)
                {
                    return;
                }

                DispatchMessage(message);
                // The length of the parsed message decides how far to advance and how many bytes
                // are marked processed, so both move by the same amount.
                int processedBytes = (int)message.ResponseMessage.Length;
                receiveState.AccountForProcessedBytes(processedBytes);

                index += processedBytes;
            }
        }

        /// <summary>
        /// The null check and the null-conditional invoke mean a null message or no subscribers is
        /// a no-op.
        /// </summary>
        private void DispatchMessage(DoipReceivedMessage message)
        {
            if (message != null)
                UdpReceived?.Invoke(this, message);
        }

        /// <summary>
        /// Closes both IP versions; slots that were never started are skipped by the
        /// null-conditional calls.
        /// </summary>
        public virtual void CloseUdp()
        {
            CloseUdp(IpVersion.V4);
            CloseUdp(IpVersion.V6);
        }

        /// <summary>
        /// The array slots keep their references after closing, and StartUdpListener overwrites
        /// them on the next start.
        /// </summary>
        public virtual void CloseUdp(IpVersion ipVersion)
        {
            int index = GetIndex(ipVersion);
            udpDiscovery[index]?.Close();
            udpTestEquipmentRequest[index]?.Close();
            udpConnection[index]?.Close();
        }

        /// <summary>
        /// Sent to the multicast or broadcast endpoint for the version, so any DoIP entity on the
        /// link may answer through UdpReceived.
        /// </summary>
        public void RequestVehicleIdentification(IpVersion ipVersion)
        {
            var doipRequest = new VehicleIdentificationRequest();
            SendDoipUdpMessage(doipRequest, ipVersion);
        }

        /// <summary>
        /// Same broadcast path, with the request built from the given EID.
        /// </summary>
        public void RequestVehicleIdentificationWithEid(IpVersion ipVersion, byte[] eid)
        {
            var doipRequest = new VehicleIdentificationRequestWithEid(eid);
            SendDoipUdpMessage(doipRequest, ipVersion);
        }

        /// <summary>
        /// Same broadcast path, with the request built from the given VIN.
        /// </summary>
        public void RequestVehicleIdentificationWithVin(IpVersion ipVersion, string vin)
        {
            var doipRequest = new VehicleIdentificationRequestWithVin(vin);
            SendDoipUdpMessage(doipRequest, ipVersion);
        }

        /// <summary>
        /// Unicast to port 13400 on the given address; the slot used depends on that address's
        /// family.
        /// </summary>
        public void RequestVehicleIdentification(IPAddress ipAddress)
        {
            var doipRequest = new VehicleIdentificationRequest();
            var endPoint = new IPEndPoint(ipAddress, 13400);
            SendDoipUdpMessage(doipRequest, endPoint);
        }

        /// <summary>
        /// Unicast entity status request; the reply arrives through UdpReceived like any other
        /// datagram.
        /// </summary>
        public void RequestEntityStatus(IPAddress ipAddress)
        {
            var doipRequest = new DoipEntityStatusRequest();
            var endPoint = new IPEndPoint(ipAddress, 13400);
            SendDoipUdpMessage(doipRequest, endPoint);
        }

        /// <summary>
        /// Unicast power mode request on port 13400.
        /// </summary>
        public void RequestPowerMode(IPAddress ipAddress)
        {
            var doipRequest = new DiagnosticPowerModeInformationRequest();
            var endPoint = new IPEndPoint(ipAddress, 13400);
            SendDoipUdpMessage(doipRequest, endPoint);
        }

        /// <summary>
        /// Picks the slot from the destination's family. If neither client exists for that slot,
        /// nothing is logged or sent and no error is raised.
        /// </summary>
        private void SendDoipUdpMessage(DoipMessageBase request, IPEndPoint endPoint)
        {
            int index = GetIndex(endPoint);

            // Sending goes through the random-port client, or through the discovery client when
            // discovery mode is on.
            var client = udpTestEquipmentRequest[index]?.Client != null ? udpTestEquipmentRequest[index] : udpDiscovery[index];
            if (client?.Client != null)
            {
                // The send is logged before it is attempted, so a failed send still appears in the
                // traffic log.
                udpTrafficLog[index].Traffic(new UdpSndMessage(endPoint, request.Bytes).ToString());
                try
                {
                    client.Send(request.Bytes, request.Bytes.Length, endPoint);
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    // Socket errors are rethrown as CommunicationException with SendError and the
                    // endpoint in the message; other exceptions pass through unchanged.
                    throw new CommunicationException(CommunicationProblem.SendError, $"trying to send UDP message on {endPoint}", ex);
                }
            }
        }

        private void SendDoipUdpMessage(DoipMessageBase request, IpVersion ipVersion)
        {
            var endPoint = GetMultiCastEndPoint(ipVersion);
            SendDoipUdpMessage(request, endPoint);
        }

        /// <summary>
        /// IPv6 uses the configured multicast address; IPv4 uses the local broadcast address that
        /// NicHolder derives for the NIC. Both use port 13400.
        /// </summary>
        private IPEndPoint GetMultiCastEndPoint(IpVersion ipVersion)
        {
            if (ipVersion == IpVersion.V6)
            {
                return new IPEndPoint(MultcastIpV6Address, 13400);
            }
            NicHolder nicHolder = new(nic, IpVersion.V4);
            return new IPEndPoint(nicHolder.LocalBroadCastAddress, 13400);
        }
        #endregion
    }

    /// <summary>
    /// Formats one UDP log line; exactly one of endPoint or ipAddress is set, depending on the
    /// constructor used.
    /// </summary>
    abstract class UdpMessage
    {
        private readonly IPEndPoint endPoint;
        private readonly IPAddress ipAddress;
        private readonly byte[] data;

        protected UdpMessage(IPEndPoint endPoint, byte[] data)
        {
            this.endPoint = endPoint;
            this.data = data;
        }

        protected UdpMessage(IPAddress ipAddress, byte[] data)
        {
            this.ipAddress = ipAddress;
            this.data = data;
        }

        protected string Format(string direction)
        {
            // Address and port fall back to "N/A" when only an address, or neither, is known.
            string ip = endPoint != null ? endPoint.Address.ToString() : ipAddress != null ? ipAddress.ToString() : "N/A";
            string port = endPoint != null ? endPoint.Port.ToString() : "N/A";

            // The DoIP generic header is 8 bytes, with the payload type in bytes 2 and 3, so those
            // two bytes name the type and the hex dump shows only the payload after the header.
            return string.Format("UDP {0} (IP: {1}, port: {2}) {3} [{4}]", direction, ip, port, GetPayloadTypeString([.. data.Skip(2).Take(2)]), FormattedArray<byte>.Format("{0:x2}", [.. data.Skip(8)]));
        }

        private static string GetPayloadTypeString(byte[] payloadTypeBytes)
        {
            // Reads the two bytes as a number and casts it to PayloadType; a value with no named
            // member prints as its number.
            return ((PayloadType)BitConverterEx.ToUInt64(payloadTypeBytes, 0, 2, true)).ToString();
        }
    }

    class UdpSndMessage : UdpMessage
    {
        public UdpSndMessage(IPEndPoint endPoint, byte[] data) : base(endPoint, data)
        {

        }

        /// <summary>
        /// Materializes the sequence once so the base class can index and skip it.
        /// </summary>
        public UdpSndMessage(IPEndPoint endPoint, IEnumerable<byte> data) : this(endPoint, data.ToArray())
        {

        }

        public UdpSndMessage(IPAddress ipAddress, byte[] data) : base(ipAddress, data)
        {

        }

        /// <summary>
        /// Prefixes the line with "SND"; UdpRcvMessage uses "RCV".
        /// </summary>
        public override string ToString()
        {
            return Format("SND");
        }
    }

    class UdpRcvMessage : UdpMessage
    {
        public UdpRcvMessage(IPEndPoint endPoint, byte[] data) : base(endPoint, data)
        {

        }

        public UdpRcvMessage(IPAddress ipAddress, byte[] data) : base(ipAddress, data)
        {

        }

        public override string ToString()
        {
            return Format("RCV");
        }
    }

    /// <summary>
    /// Settings with fixed values: the BusSpeed and ForceEolOff setters discard their input, and
    /// ApplySettings does nothing.
    /// </summary>
    class NicAdapterSettings : IAdapterSettings
    {
        public string Name
        {
            get { return "NIC Adapter Settings"; }
        }

        public void ApplySettings(IConnection connection)
        {

        }

        /// <summary>
        /// Returns a fresh instance, so stored Channel and PinSelection values are not carried over
        /// to the clone.
        /// </summary>
        public NicAdapterSettings Clone()
        {
            return new NicAdapterSettings();
        }

        public uint BusSpeed
        {
            get { return (uint)500000; }
            set { }
        }

        public bool ForceEolOff
        {
            get { return false; }
            set { }
        }

        public int? Channel
        {
            get;
            set;
        }

        public string PinSelection
        {
            get;
            set;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }

    /// <summary>
    /// Chooses the connection info in a fixed order: the two UDP protocols by identity with their
    /// static Protocol instances, then direct settings, then vehicle settings, and otherwise
    /// throws.
    /// </summary>
    class TesterConnectionInfoFactory : IDoipConnectionInfoFactory
    {
        public IConnectionInfo CreateInfo(IConnectionSettings settings, EthernetConnection? ethConnection = null)
        {
            if (settings.CommunicationSettings.AdapterProtocol == Iso13400UdpIPv4.Protocol)
            {
                return new NicUdpConnectionInfo();
            }
            else if (settings.CommunicationSettings.AdapterProtocol == Iso13400UdpIPv6.Protocol)
            {
                return new NicUdpConnectionInfo();
            }
            else if (settings.CommunicationSettings is DoipDirectCommunicationSetting commSettings)
            {
                // Direct settings give a carrier aimed at one fixed IP address.
                return new Iso13400TesterConnectionInfo(new Iso13400TesterCarrier(commSettings.IpAddress, ethConnection));
            }
            else if (settings.CommunicationSettings is DoipVehicleCommunicationSettings vehicleCommSetting)
            {
                // Vehicle settings give a connection agent built from the DoipVehicle instead of a
                // fixed address.
                return new Iso13400TesterConnectionInfo(new Iso13400TesterConnectionAgent(vehicleCommSetting.DoipVehicle, ethConnection));
            }
            else
            {
                throw new ArgumentException("CommunicationSettings must be of type DoipDirectCommunicationSetting  or DoipVehicleCommunicationSettings.");
            }
        }

        public bool IsDoipEntityCreator
        {
            get { return false; }
        }

        /// <summary>
        /// Only network-layer carriers expose a hardware status; for UDP connections this returns
        /// null.
        /// </summary>
        public IHardwareStatus GetHardwareStatus(IConnection connection)
        {
            if (connection.Info.Carrier is IIso13400NetworkLayer networkLayerHandler)
            {
                return networkLayerHandler.HardwareStatus;
            }
            return null;
        }
    }

    /// <summary>
    /// Has no state, so equality is by reference only.
    /// </summary>
    class NicUdpCarrier : ICarrier
    {
        public bool Equals(ICarrier other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
