using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Uwa0020;

namespace Torronix.ApciPlus.DoIP
{
    /// <summary>
    /// Represents a NIC (Network Interface Card) adapter. 
    /// </summary>
    public class NicUwaAdapter : Uwa, IDoipAdapter
    {
        private const string ToStringFormat = "{0} ({1}/{2})";
        private const string UwaName = "UWA";

        private NicAdapter nicAdapter;
        private readonly DoipActivationCoordinator doipActivationCoordinator;
        private readonly HashSet<IpVersion> udpListenerVersions = new HashSet<IpVersion>();


        /// <summary>
        /// Initializes a new instance of the <see cref="NicUwaAdapter"/> class.
        /// </summary>
        /// <param name="name">Name of the adapter.</param>
        /// <param name="description">Description of the adapter.</param>
        /// <param name="deviceId">The unique device identifier.</param>
        /// <param name="nic">The network interface card.</param>
        public NicUwaAdapter(string name, string description, short deviceId, NetworkInterface nic)
            : this(name, description, deviceId, null, nic)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NicUwaAdapter"/> class.
        /// This constructor is for unit testing purposes only.
        /// </summary>
        /// <param name="name">Name of the adapter.</param>
        /// <param name="description">Description of the adapter.</param>
        /// <param name="deviceId">The unique device identifier.</param>
        /// <param name="infoFactory">The instantiated <see cref="IDoipConnectionInfoFactory"/></param>
        /// <param name="nic">The network interface card.</param>
        internal NicUwaAdapter(string name, string description, short deviceId, IDoipConnectionInfoFactory infoFactory,
            NetworkInterface nic)
            : base(name, description, deviceId)
        {

            if (infoFactory == null)
                nicAdapter = new NicAdapter(nic);
            else
                nicAdapter = new NicAdapter(infoFactory, nic);

            // One coordinator per adapter keeps a shared count of DoIP users, so the activation
            // line is switched once for all of them.
            doipActivationCoordinator = new DoipActivationCoordinator(this);
        }

        #region Overrides of AdapterBase
        /// <summary>Determines whether the specified <see cref="IAdapter"></see> is equal to this instance.</summary>
        /// <param name="other">The <see cref="IAdapter"></see> to compare with this instance.</param>
        /// <returns>true if the specified <see cref="IAdapter"></see> is equal to this instance; otherwise, false.</returns>
        public override bool Equals(IAdapter other)
        {
            var nicCom = other as NicUwaAdapter;
            if (nicCom == null) return false;

            return base.Equals(other) && nicAdapter.Equals(nicCom.nicAdapter);
        }

        /// <summary>
        /// Gets the supported protocols of the network interface followed by those of the base adapter.
        /// </summary>
        public override IProtocol[] Protocols
        {
            get
            {
                var protocols = new List<IProtocol>();
                protocols.AddRange(nicAdapter.Protocols);
                protocols.AddRange(base.Protocols);
                return protocols.ToArray();
            }
        }

        /// <summary>
        /// DoIP connections go through the NIC and hold the activation line; every other protocol
        /// falls through to the base adapter unchanged.
        /// </summary>
        internal override IConnection InternalConnect(IConnectionSettings settings)
        {
            IConnection connection;

            if (settings.CommunicationSettings.AdapterProtocol is Iso13400NetworkLayer)
            {
                // Enter comes before the connect so the activation line is already driven when the
                // NIC opens the connection.
                doipActivationCoordinator.Enter();

                try
                {
                    IConnection networkConnection = nicAdapter.Connect(settings);

                    // The count taken by Enter is only released when this connection closes, so
                    // each successful connect must eventually close exactly once.
                    networkConnection.Closed += doipActivationCoordinator.ConnOnClosed;
                    connection = networkConnection;
                }
                catch (Exception)
                {
                    // If the connect fails, no Closed event will ever fire, so the count is
                    // released here to keep Enter and Leave balanced.
                    doipActivationCoordinator.Leave();
                    throw;
                }
            }
            else
            {
                return base.InternalConnect(settings);
            }
            return connection;
        }

        /// <summary>Disconnects the specified connection.</summary>
        /// <param name="connection">The connection.</param>
        public override void Disconnect(IConnection connection)
        {
            // Routing must match InternalConnect: DoIP connections belong to the NIC, everything
            // else to the base adapter.
            if (connection.Protocol == Iso13400NetworkLayer.Protocol)
                nicAdapter.Disconnect(connection);
            else
                base.Disconnect(connection);
        }

        /// <summary>Gets the default adapter settings for the specified protocol.</summary>
        /// <param name="protocol">The protocol.</param>
        /// <returns>Adapter settings for the specified protocol.</returns>
        public override IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
        {
            if (protocol == Iso13400NetworkLayer.Protocol)
            {
                return nicAdapter.GetDefaultAdapterSettings(protocol);
            }
            return base.GetDefaultAdapterSettings(protocol);
        }

        /// <summary>Gets the default communication settings for the specified protocol.</summary>
        /// <param name="protocol">The protocol.</param>
        /// <returns>Communication settings for the specified protocol.</returns>
        public override ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
        {
            if (protocol == Iso13400NetworkLayer.Protocol)
            {
                return nicAdapter.GetDefaultCommunicationSettings(protocol);
            }
            return base.GetDefaultCommunicationSettings(protocol);
        }


        /// <summary>
        /// Gets the status of the hardware.
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"></see>. 
        /// The status of the DOIP entity of the peer in this connection is returned.
        /// </param>
        /// <returns>
        /// Information on the hardware status.
        /// </returns>
        public IHardwareStatus GetHardwareStatus(IConnection connection)
        {
            if (connection.Protocol == Iso13400NetworkLayer.Protocol)
            {
                return nicAdapter.GetHardwareStatus(connection);
            }
            return base.GetHardwareStatus(connection);
        }

        #endregion

        #region Implementation of IIpAdapter
        /// <summary>
        /// Gets the default DoipConfiguration, to be used when sending a vehicle announcement/identification.
        /// </summary>
        /// <remarks>
        /// The configuration will only be different from the default configuration after a DoipConfigurationChanged event was raised.
        /// This DoipConfiguration can then be subsequently changed by setting DoipConfiguration values and calling SetDoipConfiguration.
        /// </remarks>
        /// <returns>DoipConfiguration to be used when sending a vehicle announcement/identification.</returns>
        public DoipConfiguration GetDoipConfiguration()
        {
            // Every IIpAdapter member simply forwards to the NIC, so the configuration, IP address
            // and activation line state live there.
            return ((IIpAdapter)nicAdapter).GetDoipConfiguration();
        }


        /// <summary>
        /// Gets the DoipConfiguration for the specified connection. 
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"></see>. When the value of this parameter is null, the default 
        /// doip parameter is returned.</param>
        /// <returns>The DoipConfiguration for the specified connection.</returns>
        public DoipConfiguration GetDoipConfiguration(IConnection connection)
        {
            return ((IIpAdapter)nicAdapter).GetDoipConfiguration(connection);
        }


        /// <summary>
        /// Sets the new DoipConfiguration. The values in this configuration will the used when sending the next vehicle announcement/identification.
        /// </summary>
        /// <param name="configuration">Configuration that will be used when sending the next vehicle announcement/identification.</param>
        public void SetDoipConfiguration(DoipConfiguration configuration)
        {
            ((IIpAdapter)nicAdapter).SetDoipConfiguration(configuration);
        }

        /// <summary>
        /// Sets the new DoipConfiguration. The values in this configuration will the used when sending the next vehicle announcement/identification.
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"></see>.</param>
        /// <param name="configuration">Configuration that will be used when sending the next vehicle announcement/identification.</param>
        public void SetDoipConfiguration(IConnection connection, DoipConfiguration configuration)
        {
            ((IIpAdapter)nicAdapter).SetDoipConfiguration(connection, configuration);
        }

        /// <summary>
        /// Gets the current state of the activation line.
        /// </summary>
        /// <returns>The current state of the activation line.</returns>
        /// <exception cref="CommunicationException"></exception>
        public ActivationLineState GetActivationLine()
        {
            return ((IIpAdapter)nicAdapter).GetActivationLine();
        }

        /// <summary>
        /// Gets the current state of the activation line on a specific <see cref="IConnection"/>.
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"/></param>
        /// <returns>The current state of the activation line on a specific <see cref="IConnection"/>.</returns>
        /// <exception cref="CommunicationException"></exception>
        public ActivationLineState GetActivationLine(IConnection connection)
        {
            return ((IIpAdapter)nicAdapter).GetActivationLine(connection);
        }

        /// <summary>
        /// Use this method to set the state of the activation line.
        /// </summary>
        /// <param name="state">The state of the activation line. Use NotSupported 
        /// when the adapter does not support setting the activation line.</param>
        /// <exception cref="CommunicationException"></exception>
        public void SetActivationLine(ActivationLineState state)
        {
            ((IIpAdapter)nicAdapter).SetActivationLine(state);
        }

        /// <summary>
        /// Use this method to set the state of the activation line on a specific <see cref="IConnection"/>.
        /// </summary>
        /// <param name="connection">The <see cref="IConnection"/></param>
        /// <param name="state">The state of the activation line.</param>
        /// <exception cref="CommunicationException"></exception>
        public void SetActivationLine(IConnection connection, ActivationLineState state)
        {
            ((IIpAdapter)nicAdapter).SetActivationLine(connection, state);
        }

        /// <summary>
        /// Gets the IP address of the tool.
        /// </summary>
        /// <returns>The IP address of the tool.</returns>
        public IPAddress GetIpAddress()
        {
            return ((IIpAdapter)nicAdapter).GetIpAddress();
        }

        /// <summary>
        /// Gets the IP address of the tool for a connection.
        /// </summary>
        /// <param name="connection">The connection</param>
        /// <returns>The IP address of the tool.</returns>
        public IPAddress GetIpAddress(IConnection connection)
        {
            return ((IIpAdapter)nicAdapter).GetIpAddress(connection);
        }

        /// <summary>
        /// Sets the new IP address.
        /// </summary>
        /// <param name="ipAddress">The IP address.</param>
        public void SetIpAddress(IPAddress ipAddress)
        {
            ((IIpAdapter)nicAdapter).SetIpAddress(ipAddress);
        }

        /// <summary>
        /// Sets the new IP address.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="ipAddress">The IP address.</param>
        public void SetIpAddress(IConnection connection, IPAddress ipAddress)
        {
            ((IIpAdapter)nicAdapter).SetIpAddress(connection, ipAddress);
        }

        #endregion

        /// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
        /// <param name="ipVersion">The ip version.</param>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public string ToString(IpVersion ipVersion)
        {
            return string.Format(ToStringFormat, Name, nicAdapter.OriginalToString(ipVersion), FormatNameAndDevice(UwaName));
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format(ToStringFormat, Name, nicAdapter.OriginalToString(), FormatNameAndDevice(UwaName));
        }

        /// <summary>
        /// Gets the network interface.
        /// </summary>
        public NetworkInterface NetworkInterface => nicAdapter.NetworkInterface;


        /// <summary>
        /// Gets the network interface description.
        /// </summary>
        public string NetworkInterfaceDescription => nicAdapter.NetworkInterfaceDescription;


        /// <summary>
        /// Explicit interface members are reachable only through an IDoipAdapter reference.
        /// </summary>
        bool IDoipAdapter.IsDoipEntity => nicAdapter.IsDoipEntity;


        #region IDoipAdapter

        /// <summary>
        /// Subscriptions attach directly to the NIC's event, so handlers see NIC traffic without a
        /// wrapping layer.
        /// </summary>
        event UdpReceiveHandler IDoipAdapter.UdpReceived
        {
            add => nicAdapter.UdpReceived += value;
            remove => nicAdapter.UdpReceived -= value;
        }


        /// <summary>
        /// Each listener start takes one count; it must be matched by one CloseUdp(ipVersion) call.
        /// </summary>
        IConnection IDoipAdapter.StartUdpListener(IpVersion ipVersion)
        {
            doipActivationCoordinator.Enter();
            try
            {
                IConnection udpConnection = nicAdapter.StartUdpListener(ipVersion);
                udpListenerVersions.Add(ipVersion);
                return udpConnection;
            }
            catch (Exception)
            {
                doipActivationCoordinator.Leave();
                throw;
            }
        }

        /// <summary>
        /// Closes both IP versions, releasing a count only for versions that were started.
        /// </summary>
        void IDoipAdapter.CloseUdp()
        {
            ((IDoipAdapter)this).CloseUdp(IpVersion.V4);
            ((IDoipAdapter)this).CloseUdp(IpVersion.V6);
        }

        void IDoipAdapter.CloseUdp(IpVersion ipVersion)
        {
            nicAdapter.CloseUdp(ipVersion);
            // Leave runs after the socket is closed, so the activation line is dropped only once
            // UDP traffic has stopped. Only a version that was started releases a count.
            if (udpListenerVersions.Remove(ipVersion))
                doipActivationCoordinator.Leave();
        }

        void IDoipAdapter.RequestVehicleIdentification(IpVersion ipVersion)
        {
            nicAdapter.RequestVehicleIdentification(ipVersion);
        }


        /// <summary>
        /// Requests entity status at the specified IP address
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        void IDoipAdapter.RequestEntityStatus(IPAddress ipAddress)
        {
            nicAdapter.RequestEntityStatus(ipAddress);
        }

        /// <summary>
        /// Requests vehicle power mode at the specified IPAddres
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        void IDoipAdapter.RequestPowerMode(IPAddress ipAddress)
        {
            nicAdapter.RequestPowerMode(ipAddress);
        }

        void IDoipAdapter.RequestVehicleIdentificationWithEid(IpVersion ipVersion, byte[] eid)
        {
            nicAdapter.RequestVehicleIdentificationWithEid(ipVersion, eid);
        }

        void IDoipAdapter.RequestVehicleIdentificationWithVin(IpVersion ipVersion, string vin)
        {
            nicAdapter.RequestVehicleIdentificationWithVin(ipVersion, vin);
        }

        /// <summary>
        /// Requests vehicle identification at the specified IPAddres
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        void IDoipAdapter.RequestVehicleIdentification(IPAddress ipAddress)
        {
            nicAdapter.RequestVehicleIdentification(ipAddress);
        }


        #endregion

        #region Overrides of ICommunicationAdapter

        internal override bool IsErrorLoggingForConnectDisabled
        {
            get => nicAdapter.IsErrorLoggingForConnectDisabled;
            set => nicAdapter.IsErrorLoggingForConnectDisabled = value;
        }

        #endregion

        /// <summary>
        /// Reference counter for users of the activation line. It drives the line high on the first
        /// user and low on the last. It has no locking, so Enter and Leave must not run
        /// concurrently.
        /// </summary>
        private class DoipActivationCoordinator
        {
            private int counter;

            private readonly NicUwaAdapter nicUwaAdapter;

            public DoipActivationCoordinator(NicUwaAdapter nicUwaAdapter)
            {
                this.nicUwaAdapter = nicUwaAdapter;
            }

            public void Enter()
            {
                ConnectIo();
            }

            public void ConnOnClosed(IConnection connection)
            {
                Leave();
            }

            public void Leave()
            {
                DisconnectIo();
            }


            private void ConnectIo()
            {
                // Only the transition from zero users opens IO and raises the line; later users
                // only increment the count.
                if (counter == 0)
                {
                    nicUwaAdapter.ConnectIo();
                    // Runs after ConnectIo because the pin can only be written once IO is open.
                    WriteIo(1);
                }
                counter++;
            }

            private void DisconnectIo()
            {
                // Only the last user lowers the line and closes IO; lowering the pin comes before
                // the close, for the same reason as when opening.
                if (counter == 1)
                {
                    WriteIo(0);
                    nicUwaAdapter.DisconnectIo();
                }
                // The counter is not clamped, so unbalanced Leave calls make it negative, and the
                // next Enter will not re-enable the line.
                counter--;
            }

            private void WriteIo(byte activation)
            {
                // A single pin state with activation 1 raises the line and 0 lowers it.
                var digitalIo = new StateOfIoPins(1, activation, 1);
                nicUwaAdapter.SetDigitalIo(digitalIo);
            }
        }
    }
}
