/*
 * Drives an RP1210 Ethernet device as a DoIP network adapter, opening RP1210 client channels
 * through the parent adapter for plain Ethernet, DoIP and UDP use. Connecting opens a channel
 * whose connect string follows the configuration set with SetDoipConfiguration. WaitForEthernet
 * then repeats a vehicle identification request over a temporary IPv4 UDP listener until a
 * response arrives, and the responder's address feeds the DoIP settings. The host network
 * interface is found by reading an identifier from the device and matching it against the
 * machine's interfaces. UDP listeners share one RP1210 channel, which is released when the
 * listener counts for both IP versions reach zero.
 */
namespace Torronix.ApciPlus.DoIP
{
    using Torronix.ApciPlus.Communication.Ethernet;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.DoIP.Iso13400;
    using Torronix.ApciPlus.DoIP.Iso13400.Messages;
    using Torronix.ApciPlus.Error;
    using Torronix.ApciPlus.GenericRp1210;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Rp1210;
    using System;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// ISO 13400 network layer protocol implementation for Ethernet
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    internal class EthernetAdapter : NicAdapter
    {
        private readonly GenericRp1210Adapter parentAdapter;

        /// <summary>
        /// Set by the UDP receive handler in WaitForEthernet when a vehicle identification response
        /// arrives, and reset before each request.
        /// </summary>
        private readonly AutoResetEvent ethCheckEvent = new AutoResetEvent(false);
        /// <summary>
        /// Open listener counts per IP version, with slot 0 for V4 and slot 1 for any other
        /// version; the shared UDP channel is released only when both are zero.
        /// </summary>
        private readonly int[] activeUdpListeners = new int[2];
        /// <summary>
        /// Stays 0 until SetDoipConfiguration stores ETH_OPT_1 or ETH_OPT_2; any value above 0 is
        /// appended as the Channel parameter of the Ethernet connect string.
        /// </summary>
        private byte selectedDoipConfig;
        /// <summary>
        /// Identifier text read from the device by DiscoverNicId and compared case-insensitively
        /// with NetworkInterface.Id; if it is null or empty, GetNetworkInterface runs discovery
        /// again.
        /// </summary>
        private string? discoveredNicId;
        private NetworkInterface? _nic;
        /// <summary>
        /// Opened by the first StartUdpListener and shared by later listeners until CloseUdp finds
        /// no listener left.
        /// </summary>
        private IRp1210Connection? udpRp1210Channel;
        /// <summary>
        /// True only while base.StartUdpListener runs, so any CloseUdp call made during that time
        /// adjusts the counts but leaves the shared channel connected.
        /// </summary>
        private bool replacingUdpListener;

        #region ApciEthProtocol
        private const string EthProtocol = "ETH";
        private const string NullProtocol = "NULL";
        private const short IsAppPacketizingIncomingMsgs = 0;

        private const int RP1210_Get_Ethernet_GUID = 311;
        private const int RP1210_Get_Ethernet_Option = 312;

        private const byte ETH_OPT_NOT_DETECTED = 0;
        private const byte ETH_OPT_1 = 1;
        private const byte ETH_OPT_2 = 2;
        private const byte ETH_OPT_PENDING = 3;

        /// <summary>
        /// Return codes from 0 to 127 count as success in CheckReturnValue; any code outside that
        /// range is logged as an error.
        /// </summary>
        private const short MinValidId = 0;
        private const short MaxValidId = 127;
        #endregion ApciEthProtocol

        protected override NetworkInterface? nic
        {
            // Discovery runs lazily on the first read; a null result is also stored, so the next
            // read runs discovery again.
            get { return _nic ??= DiscoverNetworkInterface(); }
            set { _nic = value; }
        }

        private static int GetIpVersionIndex(IpVersion ipVersion)
        {
            return ipVersion == IpVersion.V4 ? 0 : 1;
        }

        internal EthernetAdapter(GenericRp1210Adapter adapter)
            : base(new TesterConnectionInfoFactory(), null)
        {
            this.parentAdapter = adapter;

            // Discovery runs at construction and briefly opens and closes a NULL-protocol channel;
            // the other constructor skips this and leaves it to GetNetworkInterface when needed.
            this.DiscoverNicId();
        }

        internal EthernetAdapter(NetworkInterface? nic, GenericRp1210Adapter adapter)
            : base(new TesterConnectionInfoFactory(), nic)
        {
            this.parentAdapter = adapter;
        }

        private static string OriginalName => "Ethernet Adapter";

        /// <summary>
        /// Falls back to the fixed name when no parent adapter is set.
        /// </summary>
        public override string Name => this.parentAdapter == null ? OriginalName : this.parentAdapter.Name;

        public override string Description => this.parentAdapter == null ? OriginalDescription : this.parentAdapter.Description;

        public override string ToString() => this.parentAdapter!.ToString();
        public override string ToString(IpVersion ipVersion) => ((IIpAdapter)this.parentAdapter!).ToString(ipVersion);
        public IProtocol[] Protocols => new IProtocol[]
        {
            Iso13400NetworkLayer.Protocol,
            EthernetProtocol.Protocol
        };

        public override ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
        {
            if (protocol is EthernetProtocol)
            {
                return EthernetCommunicationSettings.Default;
            }
            else
            {
                return base.GetDefaultCommunicationSettings(protocol);
            }
        }

        public override IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
        {
            if (protocol is EthernetProtocol)
            {
                return EthernetAdapterSettings.Default;
            }
            else
            {
                return base.GetDefaultAdapterSettings(protocol);
            }
        }

        public override IConnection Connect(IConnectionSettings settings)
        {
            // The UDP DoIP protocols go straight to the base adapter, while Ethernet and ISO 13400
            // each open their own RP1210 channel first.
            switch (settings.CommunicationSettings.AdapterProtocol)
            {
                case EthernetProtocol _:
                    return this.OpenEthernetConnection(settings);
                case Iso13400NetworkLayer _:
                    return this.ConnectDoip(settings);
                case Iso13400UdpIPv4 _:
                case Iso13400UdpIPv6 _:
                    return base.Connect(settings);
                default:
                    throw new ArgumentException("Protocol must be ISO 13400 or Ethernet");
            }
        }

        private IConnection ConnectDoip(IConnectionSettings settings)
        {
            IRp1210Connection? rp1210EthConnection = this.OpenRp1210EthernetChannel();
            if (rp1210EthConnection == null)
            {
                throw new InvalidOperationException("Unable to establish Ethernet connection");
            }

            // Blocks until a vehicle identification response arrives or the retries run out; a
            // null address leaves the settings unchanged.
            IPAddress? ipAddress = this.WaitForEthernet();
            if (ipAddress != null)
            {
                var dirComSet = settings.CommunicationSettings as DoipDirectCommunicationSetting;
                if (dirComSet != null)
                {
                    dirComSet.IpAddress = ipAddress;
                }
            }

            // The connection info is built from this Ethernet connection, and the carrier is
            // started only after the Connection wrapper exists.
            EthernetConnection ethConnection = new EthernetConnection(this, rp1210EthConnection, settings);

            IConnectionInfo connectionInfo = this.infoFactory.CreateInfo(settings, ethConnection);

            Connection connection = new Connection(this, connectionInfo, settings);

            if (connectionInfo.Carrier is IDoipCarrier doipCarrier)
            {
                doipCarrier.Start();
            }

            return connection;
        }

        public override IHardwareStatus GetHardwareStatus(IConnection connection)
        {
            if (connection is EthernetConnection ethernetConnection)
            {
                if (ethernetConnection.Info.Carrier is not IRp1210Connection rp1210connection)
                {
                    throw log.Error(
                        new Rp1210Exception(Rp1210Function.GetHardwareStatus, this, "Underlying carrier is not an RP1210 connection."));
                }

                // Any non-zero return code is treated as failure here, unlike the 0 to 127 range
                // that CheckReturnValue accepts.
                short retCode = rp1210connection.GetHardwareStatus(out byte[] ClientInfo, IsAppPacketizingIncomingMsgs);

                if (retCode != 0)
                {
                    throw log.Error(new Rp1210Exception(Rp1210Function.GetHardwareStatus, retCode, rp1210connection, this));
                }

                return new Rp1210HardwareStatus(ClientInfo);
            }

            return base.GetHardwareStatus(connection);
        }

        public override DoipConfiguration GetDoipConfiguration()
        {
            // The channel opened here is temporary and is disconnected in finally on every path,
            // including errors.
            IRp1210Connection? rp1210EthConnection = null;
            try
            {
                rp1210EthConnection = this.OpenRp1210EthernetChannel();
                if (rp1210EthConnection == null)
                {
                    return DoipConfiguration.NotSupportedByAdapter;
                }

                // The returned address is ignored; the call completes before the option is
                // queried.
                WaitForEthernet();
                return this.GetConfig(rp1210EthConnection);
            }
            catch (Exception ex)
            {
                log.Error(new Rp1210Exception(Rp1210Function.SendCommand, this, ex));
                return DoipConfiguration.NotSupportedByAdapter;
            }
            finally
            {
                rp1210EthConnection?.ClientDisconnect();
            }
        }

        public override DoipConfiguration GetDoipConfiguration(IConnection connection)
        {
            if (connection is EthernetConnection ethernetConnection)
            {
                // Reuses the open connection's RP1210 carrier; any other connection falls back to
                // a temporary channel through the parameterless overload.
                if (ethernetConnection.Info.Carrier is IRp1210Connection rp1210connection)
                {
                    return this.GetConfig(rp1210connection);
                }
            }

            return this.GetDoipConfiguration();
        }

        private DoipConfiguration GetConfig(IRp1210Connection rp1210EthConnection)
        {
            // Polls the device's Ethernet option; a pending answer sleeps one second and retries,
            // so ten pending answers (about ten seconds) end in NotSupportedByAdapter.
            int tries = 0;

            while (tries++ < 10)
            {
                // The device writes its one-byte option code into this buffer.
                byte[] dataPacket = new byte[1];
                short result = rp1210EthConnection.SendCommand(RP1210_Get_Ethernet_Option, dataPacket, (short)dataPacket.Length);
                if (!this.CheckReturnValue(rp1210EthConnection.Rp1210, result, Rp1210Function.SendCommand))
                {
                    return DoipConfiguration.NotSupportedByAdapter;
                }

                switch (dataPacket[0])
                {
                    case ETH_OPT_NOT_DETECTED:
                        return DoipConfiguration.NoEthernet;
                    case ETH_OPT_1:
                        return DoipConfiguration.EthernetConfigurationA;
                    case ETH_OPT_2:
                        return DoipConfiguration.EthernetConfigurationB;
                    case ETH_OPT_PENDING:
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                    default:
                    {
                        // Unknown option codes are logged together with the error text for the
                        // command's return code.
                        rp1210EthConnection.Rp1210.GetErrorMsg(result, out var errorMessage);
                        log.Error(new Rp1210Exception(Rp1210Function.SendCommand, result, this, errorMessage));
                        return DoipConfiguration.NotSupportedByAdapter;
                    }
                }
            }

            return DoipConfiguration.NotSupportedByAdapter;
        }

        public override void SetDoipConfiguration(DoipConfiguration configuration)
        {
            // Only configurations A and B map to an option, and every other value throws; the
            // choice applies to channels opened afterwards.
            switch (configuration)
            {
                case DoipConfiguration.EthernetConfigurationA:
                    this.selectedDoipConfig = ETH_OPT_1;
                    break;
                case DoipConfiguration.EthernetConfigurationB:
                    this.selectedDoipConfig = ETH_OPT_2;
                    break;
                default:
                    throw new ArgumentException($"Invalid Input: {configuration}");
            }
        }

        public override IConnection StartUdpListener(IpVersion ipVersion)
        {
            // A channel is opened only when none is held; a failed open leaves the field null, so
            // the next call tries again.
            udpRp1210Channel ??= OpenRp1210EthernetChannel();

            replacingUdpListener = true;
            try
            {
                var connection = base.StartUdpListener(ipVersion);
                // The count rises only after the base start succeeds, so a failed start leaves the
                // counts unchanged.
                activeUdpListeners[GetIpVersionIndex(ipVersion)]++;
                return connection;
            }
            finally
            {
                replacingUdpListener = false;
            }
        }

        public override void CloseUdp(IpVersion ipVersion)
        {
            base.CloseUdp(ipVersion);

            int ipIndex = GetIpVersionIndex(ipVersion);
            // The floor at zero keeps extra CloseUdp calls from driving a count negative.
            if (activeUdpListeners[ipIndex] > 0)
            {
                activeUdpListeners[ipIndex]--;
            }

            // Example: one V4 and one V6 listener give counts 1 and 1; closing V4 leaves 0 and 1,
            // so the channel stays open until V6 also closes.
            if (!replacingUdpListener && activeUdpListeners[0] == 0 && activeUdpListeners[1] == 0)
            {
                udpRp1210Channel?.ClientDisconnect();
                udpRp1210Channel = null;
            }
        }

        private EthernetConnection OpenEthernetConnection(IConnectionSettings settings)
        {
            IRp1210Connection? rp1210EthConnection = this.OpenRp1210EthernetChannel();
            if (rp1210EthConnection == null)
            {
                throw new InvalidOperationException("Unable to establish Ethernet connection");
            }

            this.WaitForEthernet();
            return new EthernetConnection(this, rp1210EthConnection, settings);
        }

        private string GetEthernetConnectionString()
        {
            // Example: after configuration B is chosen the string is "ETH:Channel=2"; with no
            // choice it is "ETH".
            if (this.selectedDoipConfig > 0)
            {
                return $"{EthProtocol}:Channel={this.selectedDoipConfig}";
            }

            return EthProtocol;
        }

        protected virtual IRp1210Connection? OpenRp1210EthernetChannel()
        {
            IRp1210Connection? rp1210EthConnection = null;
            try
            {
                string containsString = this.GetEthernetConnectionString();
                // Failures are logged and reported as a null channel, which callers turn into an
                // exception or NotSupportedByAdapter.
                rp1210EthConnection = this.parentAdapter.ClientConnect(this.parentAdapter.DeviceId, containsString, TxBuffer, RxBuffer, 0);

                // Resolves the host interface once a channel is open, if none is cached yet.
                this._nic ??= this.GetNetworkInterface();
            }
            catch (Exception ex)
            {
                log.Error(new Rp1210Exception(Rp1210Function.ClientConnect, this, ex));
            }

            return rp1210EthConnection;
        }

        protected virtual IPAddress? WaitForEthernet()
        {
            IPAddress? carIpAddress = null;
            // Runs on whatever thread raises UdpReceived; it records the responder's address and
            // wakes the waiting loop.
            UdpReceiveHandler receivedEventHandler = (adapter, message) =>
            {
                if (message.ResponseMessage is VehicleIdentificationResponse)
                {
                    carIpAddress = message.IpAddress;
                    ethCheckEvent.Set();
                }
            };

            try
            {
                this.UdpReceived += receivedEventHandler;

                const int maxRetries = 10;
                const int timeoutMilliseconds = 2000;
                const int retryWaitMilliseconds = 2000;

                // ensure the UDP listener is brought up
                IConnection? startedListener = null;

                int tries;
                for (tries = 0; tries < maxRetries; tries++)
                {
                    try
                    {
                        // The listener is started once and reused across tries unless the address
                        // error handled below discards it.
                        startedListener ??= this.StartUdpListener(IpVersion.V4);

#pragma warning disable CA1416 // Validate platform compatibility - EthernetAdapter is Windows-only
                        // Clearing the event before each request stops a signal left from an
                        // earlier attempt from ending this wait.
                        this.ethCheckEvent.Reset();

                        // The adapter is ready to use, send identification request
                        RequestVehicleIdentification(IpVersion.V4);

                        // Wait a maximum for the given time, if we receive the event we're done
                        if (this.ethCheckEvent.WaitOne(timeoutMilliseconds))
                        {
                            log.Debug($"{"WaitForEthernet"} [{Thread.CurrentThread.ManagedThreadId}]: Ethernet connection is up and responding.");
                            // With at most ten tries of two seconds each, the wait lasts about 20
                            // seconds when nothing answers, and longer when the address error adds
                            // its two-second pauses.
                            break;
                        }
#pragma warning restore CA1416
                    }
                    catch (Exception ex)
                    {
                        // The requested address is not valid in its context
                        if (ex.Message.Contains("The requested address is not valid in its context."))
                        {
                            // For this address error the listener is closed, its count drops, and
                            // it is rebuilt on the next try after a two-second pause; any other
                            // error leaves the loop through the outer catch.
                            this.CloseUdp(IpVersion.V4);
                            startedListener = null;
                            Thread.Sleep(retryWaitMilliseconds);
                        }
                        else
                        {
                            throw;
                        }
                    }

                    log.Debug($"{"WaitForEthernet"} [{Thread.CurrentThread.ManagedThreadId}]: Ethernet connection not responding yet, retry {tries + 1}/{maxRetries}.");
                }

                // tries equals maxRetries only when the loop ran out without a break.
                if (tries >= maxRetries)
                {
                    log.Debug(
                        $"{"WaitForEthernet"} [{Thread.CurrentThread.ManagedThreadId}]: Ethernet connection didn't respond in time (timeout = {timeoutMilliseconds * maxRetries} milliseconds).");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at debug level only, and any address the handler has already
                // captured is still returned.
                log.Debug($"{"WaitForEthernet"} [{Thread.CurrentThread.ManagedThreadId}]: Error {ex.Message}");
            }
            finally
            {
                // Unsubscribing and closing the V4 listener on every exit lets CloseUdp release
                // the shared channel once no listeners remain.
                this.UdpReceived -= receivedEventHandler;
                this.CloseUdp(IpVersion.V4);
            }

            return carIpAddress;
        }

        private NetworkInterface? DiscoverNetworkInterface()
        {
            IRp1210Connection? rp1210EthConnection = null;

            try
            {
                // An ETH channel stays open while the interface is looked up and is disconnected
                // in finally; any error yields null.
                rp1210EthConnection = this.parentAdapter.ClientConnect(this.parentAdapter.DeviceId, EthProtocol, TxBuffer, RxBuffer, 0);
                return this.GetNetworkInterface();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                rp1210EthConnection?.ClientDisconnect();
            }
            return null;
        }

        private NetworkInterface? GetNetworkInterface()
        {
            try
            {
                if (string.IsNullOrEmpty(this.discoveredNicId))
                {
                    this.DiscoverNicId();
                    if (string.IsNullOrEmpty(this.discoveredNicId))
                    {
                        return null;
                    }
                }

                const int maxTries = 10;
                int tries = 0;
                // tries is incremented in the condition, so the first pass sees tries 1; once
                // tries + 1 reaches 10, on the ninth pass, the match is returned even if it is
                // down or missing, which allows at most eight one-second sleeps.
                while (maxTries > tries++)
                {
                    NetworkInterface? nic = NetworkInterface
                        .GetAllNetworkInterfaces()
                        .SingleOrDefault(x => x.Id.Equals(this.discoveredNicId, StringComparison.OrdinalIgnoreCase));

                    if ((nic?.OperationalStatus == OperationalStatus.Up) || ((tries + 1) >= maxTries))
                    {
                        log.Debug(
                            $"{"GetNetworkInterface"}: Found network interface '{nic?.Name}' with ID '{nic?.Id}'. Status is: {nic?.OperationalStatus}");
                        return nic;
                    }

                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return null;
        }

        private void DiscoverNicId()
        {
            IRp1210Connection? rp1210EthConnection = null;

            try
            {
                // This NULL-protocol channel is used only to send the identifier command and is
                // closed in finally.
                rp1210EthConnection = this.parentAdapter.ClientConnect(this.parentAdapter.DeviceId, NullProtocol, TxBuffer, RxBuffer, 0);
                this.discoveredNicId = FindNetworkInterfaceId(rp1210EthConnection);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                rp1210EthConnection?.ClientDisconnect();
            }
        }

        private string? FindNetworkInterfaceId(IRp1210Connection rp1210EthConnection)
        {
            // GetNicId turns every byte of this reply buffer except the last into a character.
            byte[] dataPacket = new byte[39];

            short result = rp1210EthConnection.SendCommand(RP1210_Get_Ethernet_GUID, dataPacket, (short)dataPacket.Length);

            // A failed command yields null, which GetNetworkInterface treats as no interface.
            if (!this.CheckReturnValue(rp1210EthConnection.Rp1210, result, Rp1210Function.SendCommand))
            {
                return null;
            }

            return GetNicId(dataPacket);
        }

        private static string GetNicId(byte[] response)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < response.Length - 1; i++)
            {
                // Each byte becomes one character by its numeric value, so the result has one
                // character fewer than the buffer.
                char c = Convert.ToChar(Convert.ToUInt32(response[i]));
                sb.Append(c);
            }

            return sb.ToString();
        }

        private bool CheckReturnValue(IRp1210 rp1210, short retCode, Rp1210Function function)
        {
            // Example: 0 and 127 pass; 128 or -1 fetch the driver's error text, log it and return
            // false.
            if (retCode < MinValidId || retCode > MaxValidId)
            {
                rp1210.GetErrorMsg(retCode, out string sReturn);
                log.Error(new Rp1210Exception(function, retCode, this, sReturn));
                return false;
            }

            return true;
        }

        private static int TxBuffer
        {
            // Both buffer sizes are passed to every ClientConnect call in this class.
            get { return 0x4000; }
        }

        private static int RxBuffer
        {
            get { return 0x4000; }
        }

        /// <summary>
        /// A static logger shared by all instances.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(EthernetAdapter)));
    }
}
