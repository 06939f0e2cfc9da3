/*
 * Abstract base for RP1210 adapters. It reads a vendor INI file from the Windows directory and
 * derives from it the protocol speeds, channel counts, format lists and API version. It turns
 * adapter and communication settings into an RP1210 connect string and opens or pings the device
 * through the subclass's ClientConnect and TryPingAdapter. It maps RP1210 error codes to an
 * Availability. Connect, ping and protocol-less ping first take the named system mutex and then
 * the process-wide static lock, release the mutex in a finally block, and keep that order.
 * Disconnect takes only the static lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.CanFd;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.GenericRp1210
{
    public abstract class Rp1210Adapter : InternalAdapter, IRp1210
    {
        /// <summary>
        /// Inifile
        /// </summary>
        internal readonly IniFileParser IniFile;

        /// <summary>
        /// A named mutex: every instance and process that opens "Rp1210ConnectMutex" shares one. It
        /// is created unowned and is left unset for the adapter named NSimAdapter.
        /// </summary>
        private readonly Mutex mutex;

        /// <summary>
        /// Static, so every adapter instance writes to the same logger.
        /// </summary>
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Rp1210Adapter)));

        /// <summary>
        /// Sync Object for adapters
        /// </summary>
        internal static Lock SyncObject { get; } = new Lock();

        /// <summary>
        /// Parsed from VendorInformation/TimestampWeight. It is -1 when the file exists but the
        /// value is missing or not an integer, and keeps its default 0 when the INI file does not
        /// exist.
        /// </summary>
        protected readonly int timestampWeightFromIni;

        /// <summary>
        /// Receive and transmit buffer sizes passed to ClientConnect; InternalConnect casts them to
        /// short, and 16384 fits within short's 32767 limit.
        /// </summary>
        internal const int DefaultTxBuffer = 16384;
        internal const int DefaultRxBuffer = 16384;
        internal const uint DefaultJ1587BusSpeed = 9600;
        internal const uint DefaultCanBusSpeed = 500000;
        internal const uint DefaultDataPhaseCanFdBusSpeed = 2000000;

        /// <summary>
        /// How long ReserveExclusiveAccess waits for the named mutex before reporting failure.
        /// </summary>
        private const int ReserveTimeoutMs = 30000;

        // INI File constants:
        protected const int VersionMaxLength = 1;
        protected const int DescriptionMaxLength = 79;
        protected const string VendorInformation = "VendorInformation";
        private const string RP1210Version = "Rp1210";

        /// <summary>
        /// Windows directory joined with the RP1210 name plus ".ini"; it is also quoted in the
        /// warnings when INI reads fail.
        /// </summary>
        internal string iniFilePath;
        /// <summary>
        /// Empty or null until GetRP1210FromIniFile runs; Rp1210Version returns it as stored.
        /// </summary>
        internal string rp1210;

        #region Protocols

        /// <summary>
        /// Used by NumberOfChannelsFromIniFile to decide whether a protocol is supported at all.
        /// </summary>
        public abstract IProtocol[] Protocols { get; }

        public abstract IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol);

        #endregion

        #region Other

        /// <summary>
        /// Subclasses may base this on timestampWeightFromIni, which is read in the constructor.
        /// </summary>
        public abstract int TimestampWeight { get; }

        /// <summary>
        /// This is the Rp1210 API function rp1210_ClientConnect
        /// </summary>
        public abstract IRp1210Connection ClientConnect(short deviceId,
            string protocol,
            int txBufferSize,
            int rcvBufferSize,
            short isAppPacketizingIncomingMsgs);

        /// <summary>
        /// Try ClientConnect
        /// </summary>
        /// <returns>An exception if the connect did not succeed</returns>
        internal abstract Exception TryClientConnect(short deviceId,
            string protocol,
            int txBufferSize,
            int rcvBufferSize,
            short isAppPacketizingIncomingMsgs,
            out IRp1210Connection connection);

        /// <summary>
        /// Try connect adapter without a Protocol
        /// </summary>
        /// <returns>An exception if it did not succeed</returns>
        internal abstract Exception TryPingAdapter(short deviceId,
            string protocol,
            int txBufferSize,
            int rcvBufferSize,
            short isAppPacketizingIncomingMsgs);

        /// <summary>
        /// Reads the Rp1210 version from the product
        /// </summary>
        /// <param name="dllMajorVersion"></param>
        /// <param name="dllMinorVersion"></param>
        /// <param name="apiMajorVersion"></param>
        /// <param name="apiMinorVersion"></param>
        public abstract void ReadVersion(out string dllMajorVersion,
            out string dllMinorVersion,
            out string apiMajorVersion,
            out string apiMinorVersion);

        /// <summary>
        /// Subclass hook that turns an RP1210 error code into a text description.
        /// </summary>
        public abstract short GetErrorMsg(short errorCode, out string description);

        #endregion

        #region Properties

        public string Name { get; }
        public string Description { get; }
        public short DeviceId { get; }
        public string Rp1210Name { get; private set; }

        /// <summary>
        /// True only when VendorInformation/CANAutoBaud parses as true and the CAN protocol section
        /// lists the exact, case-sensitive speed "Auto"; every other outcome, including a read
        /// error, gives false.
        /// </summary>
        public virtual bool SupportsCanAutoBaud
        {
            get
            {
                try
                {
                    // With no INI file GetFromInifile returns an empty string, so TryParse fails
                    // here and the unguarded IniFile access in GetProtocolSpeed is never reached.
                    if (bool.TryParse(GetFromInifile(VendorInformation, "CANAutoBaud"), out bool canAutoBaud) && canAutoBaud)
                    {
                        var canSpeeds = GetProtocolSpeeds("CAN");
                        // GetProtocolSpeeds returns null when no protocol section matches this
                        // device, and the null-coalescing turns that into false.
                        if (canSpeeds?.Contains("Auto") ?? false)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged and swallowed so a malformed INI file reads as "no
                    // auto-baud" instead of failing the caller.
                    log.Warn($"Error reading ini file ({iniFilePath}): {e.Message}");
                }
                return false;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// To be used for the others adapters
        /// </summary>
        protected Rp1210Adapter(string name, string description, short deviceId, string rp1210Name)
        {
            Name = name;
            Description = description;
            DeviceId = deviceId;
            Rp1210Name = rp1210Name;

            // E.g. an RP1210 name "ABC" becomes "ABC.ini".
            var filename = Path.ChangeExtension(rp1210Name, "ini");
            //NSimAdapter uses separate Rp1210 Ini file.
            //Activity will hang if mutex is used for NSimAdapter.
            if (!name.Equals("NSimAdapter"))
            {
                // Created with initiallyOwned false, so constructing the adapter takes no lock.
                mutex = new Mutex(false, "Rp1210ConnectMutex");
            }

            string windir;
            try
            {
                // If windir is unset or cannot be read, the empty fallback makes Path.Combine
                // return the bare file name, which then resolves against the current directory.
                windir = Environment.GetEnvironmentVariable("windir") ?? string.Empty;
            }
            catch
            {
                windir = string.Empty;
            }
            iniFilePath = Path.Combine(windir, filename);

            // When the file is absent IniFile stays null; GetFromInifile guards against that, but
            // GetProtocolSpeed reads IniFile directly.
            if (File.Exists(iniFilePath))
            {
                IniFile = new IniFileParser(iniFilePath);
                // Only this key is read at construction; every other INI lookup is done on demand.
                if (!int.TryParse(GetFromInifile(VendorInformation, "TimestampWeight"), out timestampWeightFromIni))
                {
                    timestampWeightFromIni = -1;
                }
            }
            else
            {
                IniFile = null;
            }
        }

        #endregion

        /// <summary>
        /// Returns the speeds listed in the ProtocolSpeed entry of the matching protocol section.
        /// E.g. "250000,500000,Auto" yields 250000 and 500000, because "Auto" fails to parse,
        /// becomes 0 and is filtered out.
        /// </summary>
        public virtual IEnumerable<uint> GetBaudrates(IProtocol protocol)
        {
            try
            {
                // If no section matches, this is null and the Any call below throws; the catch
                // then logs it and the method returns an empty array.
                var protocols = GetProtocolSpeeds(Rp1210ConnectionString.GetRp1210Name(protocol));

                // "all" is matched case-insensitively. J1587 then gets a fixed serial list.
                // ISO15765 and CAN get a fixed list in bit/s. Any other protocol falls through,
                // and "all" parses to 0 and is dropped.
                if (protocols.Any(p => p.Equals("all", StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (protocol == SaeJ1587.Protocol)
                    {
                        return new uint[] { DefaultJ1587BusSpeed, 14400, 19200, 38400, 57600, 115200 };
                    }
                    if (protocol == Iso15765NetworkLayer.Protocol || protocol == Iso11898DataLinkLayer.Protocol)
                    {
                        return new uint[] { 125000, 250000, DefaultCanBusSpeed, 1000000 };
                    }
                }
                // This Select/Where result is lazy, so the strings are parsed when the caller
                // enumerates it, after the try block has exited.
                return protocols.Select(p => uint.TryParse(p, out var speed) ? speed : 0)
                                .Where(b => b != 0);
            }
            catch (Exception e)
            {
                log.Warn($"Error reading ini file ({iniFilePath}): {e.Message}");
            }

            // Reached only after an exception has been logged.
            return Array.Empty<uint>();
        }

        /// <summary>
        /// Splits the raw ProtocolSpeed text on commas without trimming; null passes through
        /// unchanged.
        /// </summary>
        private string[] GetProtocolSpeeds(string protocolString)
        {
            return GetProtocolSpeed(protocolString)?.Split(',');
        }

        /// <summary>
        /// Walks the numbers in VendorInformation/Protocols (e.g. "1,2" gives sections
        /// ProtocolInformation1 and ProtocolInformation2) and returns ProtocolSpeed from the first
        /// section that lists this device and whose ProtocolString equals protocolString exactly
        /// and case-sensitively.
        /// </summary>
        private string GetProtocolSpeed(string protocolString)
        {
            //Read from inifile
            var supportedProtocols = IniFile.GetSettingIgnoreCase(VendorInformation, "Protocols").Split(',');
            foreach (var p in supportedProtocols)
            {
                var protocolInfo = "ProtocolInformation" + p;

                var devicesSupported = IniFile.GetSettingIgnoreCase(protocolInfo, "Devices").Split(',');
                // Device ids are compared as text after splitting on commas. E.g. DeviceId 2
                // matches "1,2" but not "1, 2", because that element is " 2".
                if (devicesSupported.Contains(DeviceId.ToString()) &&
                    IniFile.GetSettingIgnoreCase(protocolInfo, "ProtocolString").Equals(protocolString))
                {
                    return IniFile.GetSettingIgnoreCase(protocolInfo, "ProtocolSpeed");
                }
            }

            // No section lists this device together with the wanted protocol string.
            return null;
        }

        #region Always same functions

        /// <summary>
        /// Returns the number of instances this adapter may be connected on the supplied protocol 
        /// </summary>
        /// <param name="protocol"></param>
        /// <returns></returns>
        public virtual int GetNumberOfChannels(IProtocol protocol)
        {
            // Get device ini-file section name
            string deviceInformation = "DeviceInformation"
                                       + DeviceId.ToString(CultureInfo.InvariantCulture);

            // E.g. DeviceId 1 reads from section "DeviceInformation1".
            return NumberOfChannelsFromIniFile(protocol, deviceInformation);
        }

        /// <summary>
        /// Returns 0 for a protocol this adapter does not support. For ISO15765 and CAN it returns
        /// the integer from the matching Multi*Channels key. A missing or non-numeric value, and
        /// every other supported protocol, give 1.
        /// </summary>
        internal int NumberOfChannelsFromIniFile(IProtocol protocol, string deviceInformation)
        {
            string val = null;
            if (!Protocols.Contains(protocol))
            {
                // Protocol not supported
                return 0;
            }
            if (protocol is Iso15765NetworkLayer)
            {
                // Get info using key "MultiISO15765Channels" in Ini file
                val = GetFromInifile(deviceInformation, "MultiISO15765Channels");
            }
            else if (protocol is Iso11898DataLinkLayer)
            {
                // Get info using key "MultiCANChannels" in Ini file
                val = GetFromInifile(deviceInformation, "MultiCANChannels");
            }

            // val is still null for protocols other than ISO15765 and CAN, and int.TryParse(null)
            // returns false, so those protocols fall through to 1.
            if (int.TryParse(val, out var channels))
            {
                return channels;
            }
            return 1;
        }

        public override string ToString()
        {
            return $"Rp1210Adapter[{Rp1210Name}, {Name}, {DeviceId}]";
        }

        /// <summary>
        /// A comma separated list in a string as defined in the rp1210 specification.
        /// </summary>
        internal virtual IList<int> J1939FormatsSupported
        {
            // With no INI file loaded GetFromInifile returns an empty string, not null, so the
            // null check is passed and ToIntList returns a one-element list holding 0. The same
            // applies to the three format properties below.
            get
            {
                var formats = GetFromInifile(VendorInformation, "J1939FormatsSupported");
                if (formats is null)
                {
                    return new List<int>();
                }
                
                return ToIntList(formats);
            }
        }

        /// <summary>
        /// A comma separated list in a string as defined in the rp1210 specification.
        /// </summary>
        internal virtual IList<int> J1708FormatsSupported
        {
            get
            {
                var formats = GetFromInifile(VendorInformation, "J1708FormatsSupported");
                if (formats is null)
                {
                    return new List<int>();
                }

                return ToIntList(formats);
            }
        }

        /// <summary>
        /// A comma separated list in a string as defined in the rp1210 specification.
        /// </summary>
        internal virtual IList<int> Iso15765FormatsSupported
        {
            get
            {
                var formats = GetFromInifile(VendorInformation, "ISO15765FormatsSupported");
                if (formats is null)
                {
                    return new List<int>();
                }

                return ToIntList(formats);
            }
        }

        /// <summary>
        /// A comma separated list in a string as defined in the rp1210 specification.
        /// </summary>
        internal virtual IList<int> CANFormatsSupported
        {
            get
            {
                var formats = GetFromInifile(VendorInformation, "CANFormatsSupported");
                if (formats is null)
                {
                    return new List<int>();
                }

                return ToIntList(formats);
            }
        }

        /// <summary>
        /// Collects the ProtocolString of each ProtocolInformation section whose Devices list
        /// contains this DeviceId, in the order given by VendorInformation/Protocols. Without an
        /// INI file the empty string yields one section name "ProtocolInformation" with no devices,
        /// so the list is empty.
        /// </summary>
        protected virtual List<string> GetProtocolsFromIniFile()
        {
            var protocolsString = GetFromInifile(VendorInformation, "Protocols");
            var splittedProtocols = protocolsString.Split(',');
            var result = new List<string>();

            foreach (var p in splittedProtocols)
            {
                var protocol = $"ProtocolInformation{p}";
                var devicesSupported = GetFromInifile(protocol, "Devices");
                var splittedDevices = devicesSupported.Split(',');

                if (splittedDevices.Contains(DeviceId.ToString()))
                {
                    result.Add(GetFromInifile(protocol, "ProtocolString"));
                }
            }
            return result;
        }

        /// <summary>
        /// Unparsable entries become 0 instead of being dropped, so "1,x,3" yields [1, 0, 3].
        /// int.TryParse's default style allows surrounding whitespace, so "1, 2" yields [1, 2].
        /// </summary>
        private static IList<int> ToIntList(string format)
        {
            return format.Split(',').Select(x =>
            {
                int.TryParse(x, out var val);
                return val;
            }).ToList();
        }

        /// <summary>
        /// Reserve exclusive access to the Rp1210 adapter, i.e. wait until all other clients have
        /// disconnected and reserve connect access to the single Rp1210 client.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ReserveExclusiveAccess()
        {
            // Returns false after 30 s without ownership. Mutex ownership is per thread and
            // recursive, so a thread that already holds it gets it again at once. Each successful
            // call needs its own FreeExclusiveAccess on the same thread.
            return mutex.WaitOne(ReserveTimeoutMs, false);
        }

        protected virtual void FreeExclusiveAccess()
        {
            // ReleaseMutex throws ApplicationException if the calling thread does not own the
            // mutex, so this must follow a successful ReserveExclusiveAccess on the same thread.
            mutex.ReleaseMutex();
        }
        #endregion

        #region // Connect

        /// <summary>
        /// The Connect overloads fill in whichever settings the caller omits from the protocol
        /// defaults and funnel into InternalConnect.
        /// </summary>
        public IConnection Connect(IProtocol protocol)
        {
            var adapterSettings = GetDefaultAdapterSettings(protocol);
            var communicationSettings = GetDefaultCommunicationSettings(protocol);
            return Connect(new ConnectionSettings(adapterSettings, communicationSettings));
        }

        /// <summary>
        /// Adapter defaults are picked from the communication settings' AdapterProtocol.
        /// </summary>
        public IConnection Connect(ICommunicationSettings communicationSettings)
        {
            var adapterSettings = GetDefaultAdapterSettings(communicationSettings.AdapterProtocol);
            return Connect(new ConnectionSettings(adapterSettings, communicationSettings));
        }

        public IConnection Connect(IProtocol protocol, IAdapterSettings adapterSettings)
        {
            var communicationSettings = GetDefaultCommunicationSettings(protocol);
            return Connect(new ConnectionSettings(adapterSettings, communicationSettings));
        }

        public IConnection Connect(IConnectionSettings settings)
        {
            return InternalConnect(settings);
        }

        /// <summary>
        /// Checks the baud rate first, so an invalid ISO15765 speed throws before any lock is
        /// taken. It then takes the mutex and the static lock, connects, records the applied bus
        /// speed and wraps the RP1210 connection in a Communication.Connection.
        /// </summary>
        internal virtual IConnection InternalConnect(IConnectionSettings settings)
        {
            BaudSanityCheck(settings);

            // A timeout throws before the try block, so the finally block never releases a mutex
            // this thread does not own.
            if (!ReserveExclusiveAccess())
            {
                // Should not occur!
                throw log.Error(new Exception("Failed to reserve access to adapter. Should not occur."));
            }
            IRp1210Connection rp1210Conn = null;
            try
            {
                // Static lock shared by every adapter in the process; taken after the mutex, the
                // same order Ping and TryPingAdapter use.
                using (SyncObject.EnterScope())
                {
                     var connectionString = GetConnectionString(settings.CommunicationSettings, settings.AdapterSettings);

                    log.State("Calling ClientConnect(\"{0}\")", connectionString);
                    // The last argument 0 is passed as isAppPacketizingIncomingMsgs.
                    rp1210Conn = ClientConnect(DeviceId, connectionString, (short)DefaultTxBuffer, (short)DefaultRxBuffer, 0);

                    // Runs only after ClientConnect returned, so CurrentBusSpeed reflects a speed
                    // that was actually used to connect. Settings not derived from
                    // Rp1210AdapterSettingsBase are ignored.
                    UpdateCurrentBusSpeed(settings.AdapterSettings as Rp1210AdapterSettingsBase);

                    var connInfo = new Rp1210Info(rp1210Conn);
                    var connection = new Communication.Connection(this as IAdapter, connInfo, settings);

                    // EOL is switched off only when the RP1210 connection supports it and the
                    // adapter settings request ForceEolOff.
                    var conEol = rp1210Conn as IConnectionWithEol;
                    if (conEol != null && settings.AdapterSettings.ForceEolOff)
                    {
                        conEol.SetEolOff();
                    }

                    return connection;
                }
            }
            catch (Exception ex)
            {
                // If anything after ClientConnect fails, the open client is disconnected before
                // the error is wrapped in ConnectException, so no RP1210 client is left connected.
                if (rp1210Conn != null)
                {
                    rp1210Conn.ClientDisconnect();
                }
                throw log.Error(new ConnectException(ex));
            }
            finally
            {
                // Runs on success and failure alike, so the mutex is released whether the
                // connection is returned or an exception is thrown.
                FreeExclusiveAccess();
            }
        }

        /// <summary>
        /// Applies only to ISO15765 network layer connections. The bounds 125000 and 1000000 are
        /// inclusive and use the same unit as DefaultCanBusSpeed, so 500000 passes and 100000
        /// throws.
        /// </summary>
        private void BaudSanityCheck(IConnectionSettings settings)
        {
            if ((settings.CommunicationSettings.AdapterProtocol is Iso15765NetworkLayer) && ((settings.AdapterSettings.BusSpeed < 125000)
                || (settings.AdapterSettings.BusSpeed > 1000000)))
            {
                throw new ArgumentException("Bus speed for Iso15765 must be between 125 and 1000000 kbit/s.");
            }
        }

        /// <summary>
        /// Copies the requested BusSpeed into CurrentBusSpeed.
        /// </summary>
        private void UpdateCurrentBusSpeed(Rp1210AdapterSettingsBase rp1210AdapterSettingsBase)
        {
            if (rp1210AdapterSettingsBase != null) { rp1210AdapterSettingsBase.CurrentBusSpeed = rp1210AdapterSettingsBase.BusSpeed; }
        }
        #endregion

        #region // Connect without protocol
        /// <summary>
        /// Try connect adapter without a Protocol
        /// </summary>
        /// <returns>An exception if it did not succeed</returns>
        protected Exception TryPingAdapter()
        {
            // Use J1587 to ping adapter, that protocol seems to be the one causing most issues
            var adapterSettings = GetDefaultAdapterSettings(SaeJ1587.Protocol);
            // Both settings come from the J1587 defaults, so a ping always builds a J1587 connect
            // string.
            var communicationSettings = GetDefaultCommunicationSettings(SaeJ1587.Protocol);

            // Ping calls this method while already holding the mutex. Ownership is recursive, so
            // this wait succeeds immediately on the same thread and is paired with its own release
            // below.
            if (!ReserveExclusiveAccess())
            {
                // Should not occur!
                throw log.Error(new Exception("Failed to reserve access to adapter. Should not occur."));
            }
            try
            {
                using (SyncObject.EnterScope())
                {
                    // The subclass reports failure by returning an exception instead of throwing
                    // it.
                    var ex = TryPingAdapter(DeviceId,
                        GetConnectionString(communicationSettings, adapterSettings),
                        DefaultTxBuffer,
                        DefaultRxBuffer,
                        0);

                    if (ex != null)
                    {
                        // The subclass exception becomes InnerException, which is where
                        // AdapterAvailable looks for an Rp1210Exception error code.
                        return new ConnectException(ex);
                    }
                }
            }
            finally
            {
                FreeExclusiveAccess();
            }

            // Null means the ping succeeded; only a mutex timeout makes this method throw.
            return null;
        }
        #endregion

        #region // Default settings

        /// <summary>
        /// The cases are type tests checked from top to bottom, so a protocol object takes the
        /// first case whose type it is or derives from; any other protocol throws
        /// ArgumentException.
        /// </summary>
        public virtual ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
        {
            switch (protocol)
            {
                case SaeJ1587 _:
                    return SaeJ1587Settings.Default;
                case Iso15765NetworkLayer _:
                    return Iso15765Settings.Default;
                // The Io protocol reuses the J1587 communication defaults.
                case Io _:
                    return SaeJ1587Settings.Default;
                case Iso11898DataLinkLayer _:
                    return Iso15765OnIsoCanSettings.Default;
                case Iso13400UdpIPv4 _:
                    return Iso13400UdpIPv4Settings.Default;
                case Iso13400UdpIPv6 _:
                    return Iso13400UdpIPv6Settings.Default;
                case Iso11898FdDataLinkLayer _:
                    return Iso15765FdOnIsoCanSettings.Default;
                case Iso13400NetworkLayer _:
                    return DoipDirectCommunicationSetting.Default;
                case EthernetProtocol _:
                    return EthernetCommunicationSettings.Default;
                default:
                    throw log.Error(new ArgumentException("Unsupported Protocol", nameof(protocol)));
            }
        }
        #endregion

        #region // Help methods

        /// <summary>
        /// Creates a connect string to match the Rp1210 connect string specification.
        /// </summary>
        internal string GetConnectionString(ICommunicationSettings communicationSettings, IAdapterSettings adapterSettings)
        {
            // Adapter parameters are added first, then the CAN FD extras, then the
            // communication-settings parameters, so the connect string keeps that order. Adapter
            // settings not derived from Rp1210AdapterSettingsBase are rejected below.
            if (adapterSettings is Rp1210AdapterSettingsBase adapterSettingsBase)
            {
                var connectString = new Rp1210ConnectionString(communicationSettings.AdapterProtocol);
                var connectParameters = adapterSettingsBase.GetRp1210ConnectParameters(communicationSettings.AdapterProtocol);
                // For CAN FD the adapter settings must also implement ICanFdAdapter, or these
                // casts throw InvalidCastException. IGNOREMULTIPLECLIENTS=Y is added only when
                // IgnoreMultipleClients is set.
                if (communicationSettings.AdapterProtocol == Iso11898FdDataLinkLayer.Protocol)
                {
                    connectParameters.Add(new Rp1210ConnectParameter("DataPhaseBaud", ((ICanFdAdapter)adapterSettings).DataPhaseBussSpeed.ToString()));
                    if(((ICanFdAdapter)adapterSettings).IgnoreMultipleClients)
                    {
                        connectParameters.Add(new Rp1210ConnectParameter("IGNOREMULTIPLECLIENTS", "Y"));
                    }
                }
                connectString.AddRange(connectParameters);

                // Communication settings that do not implement IRp1210Settings add no parameters.
                if (communicationSettings is IRp1210Settings rp1210Settings)
                {
                    connectParameters = rp1210Settings.GetRp1210ConnectParameters(communicationSettings.AdapterProtocol);
                    connectString.AddRange(connectParameters);
                }

                return connectString.ToString();
            }

            throw log.Error(new ArgumentException("Wrong kind of IAdapterSettings", nameof(adapterSettings)));
        }
        #endregion

        #region // Disconnect
        /// <summary>
        /// Takes only the static lock, not the named mutex, so a disconnect never waits on the 30 s
        /// cross-process reservation.
        /// </summary>
        public virtual void Disconnect(IConnection connection)
        {
            using (log.privateLog.TraceMethod("Disconnect"))
            {
                using (SyncObject.EnterScope())
                {
                    // Carriers that are not RP1210 connections are not closed here, but they are
                    // still marked disconnected below.
                    if (connection.Info.Carrier is IRp1210Connection rp1210Conn)
                    {
                        log.State("ClientDisconnect for connection: {0}", connection);

                        rp1210Conn.ClientDisconnect();
                    }
                    connection.Info.SetDisconnected();
                }
            }
        }
        #endregion

        #region Ping
        /// <summary>
        /// Returns Available on a successful ping and otherwise classifies the failure with
        /// AdapterAvailable. That call can rethrow the exception for configuration and usage
        /// errors. exception is set on every path that returns.
        /// </summary>
        public virtual Availability Ping(out Exception exception)
        {
            // The mutex and the lock are both taken again inside TryPingAdapter(); the nested
            // acquisitions rely on Mutex being recursive for its owning thread.
            if (!ReserveExclusiveAccess())
            {
                // Should not occur!
                throw log.Error(new Exception("Failed to reserve access to adapter. Should not occur."));
            }

            try
            {
                using (SyncObject.EnterScope())
                {
                    exception = TryPingAdapter();
                    if (exception != null)
                    {
                        return AdapterAvailable(exception);
                    }

                    return Availability.Available;
                }
            }
            finally
            {
                FreeExclusiveAccess();
            }
        }


        /// <summary>
        /// Takes the error code from a UwaAdminException, then lets an Rp1210Exception in
        /// InnerException override it. A null exception, or one carrying neither, stays at NO_ERROR
        /// and reports Available. E.g. a ConnectException wrapping an Rp1210Exception with
        /// ERR_DEVICE_IN_USE returns Busy.
        /// </summary>
        protected Availability AdapterAvailable(Exception exception)
        {
            var errorCode = ErrorCodes.NO_ERROR;

            if (exception is UwaAdminException adminException)
            {
                errorCode = adminException.ErrorCode;
            }
            // The ?. operator makes a null exception skip this check safely.
            if (exception?.InnerException != null)
            {
                if (exception.InnerException is Rp1210Exception rp1210Exception)
                {
                    errorCode = rp1210Exception.ErrorCode;
                }
            }

            // Codes fall into four groups: available, rethrown, busy and unavailable, with
            // ERR_NEEDS_VEHIC_POWER mapped to available.
            switch (errorCode)
            {
                case ErrorCodes.NO_ERROR:
                case ErrorCodes.ERR_NEWER_FIRMWARE_EXIST:
                    return Availability.Available;

                case ErrorCodes.ERR_DLL_NOT_INITIALIZED:
                case ErrorCodes.ERR_INVALID_CLIENT_ID:
                case ErrorCodes.ERR_FREE_MEMORY:
                case ErrorCodes.ERR_NOT_ENOUGH_MEMORY:
                case ErrorCodes.ERR_INVALID_DEVICE:
                case ErrorCodes.ERR_INVALID_PROTOCOL:
                case ErrorCodes.ERR_TX_QUEUE_CORRUPT:
                case ErrorCodes.ERR_RX_QUEUE_CORRUPT:
                case ErrorCodes.ERR_MESSAGE_TOO_LONG:
                case ErrorCodes.ERR_COMMAND_NOT_SUPPORTED:
                case ErrorCodes.ERR_INVALID_COMMAND:
                case ErrorCodes.ERR_TXMESSAGE_STATUS:
                case ErrorCodes.ERR_ADDRESS_CLAIM_FAILED:
                case ErrorCodes.ERR_CANNOT_SET_PRIORITY:
                case ErrorCodes.ERR_BUS_OFF:
                case ErrorCodes.ERR_COULD_NOT_TX_ADDRESS_CLAIMED:
                case ErrorCodes.ERR_ADDRESS_LOST:
                case ErrorCodes.ERR_CODE_NOT_FOUND:
                case ErrorCodes.ERR_BLOCK_NOT_ALLOWED:
                case ErrorCodes.ERR_ADDRESS_NEVER_CLAIMED:
                case ErrorCodes.ERR_WINDOW_HANDLE_REQUIRED:
                case ErrorCodes.ERR_MAX_NOTIFY_EXCEEDED:
                case ErrorCodes.ERR_MAX_FILTERS_EXCEEDED:
                case ErrorCodes.ERR_INI_FILE_NOT_IN_WIN_DIR:
                case ErrorCodes.ERR_INI_SECTION_NOT_FOUND:
                case ErrorCodes.ERR_INI_KEY_NOT_FOUND:
                case ErrorCodes.ERR_INVALID_KEY_STRING:
                case ErrorCodes.ERR_DEVICE_NOT_SUPPORTED:
                case ErrorCodes.ERR_INVALID_PORT_PARAM:
                case ErrorCodes.ERR_COMMAND_TIMED_OUT:
                case ErrorCodes.ERR_OS_NOT_SUPPORTED:
                case ErrorCodes.ERR_CANNOT_SET_CAN_BAUDRATE:
                case ErrorCodes.ERR_CANNOT_CLAIM_BROADCAST_ADDRESS:
                case ErrorCodes.ERR_OUT_OF_ADDRESS_RESOURCES:
                case ErrorCodes.ERR_ADDRESS_RELEASE_FAILED:
                case ErrorCodes.ERR_DATA_LINK_CONFLICT:
                case ErrorCodes.ERR_CAN_BAUD_SET_NONSTANDARD:
                case ErrorCodes.ERR_J1939_BAUD_SET_NONSTANDARD:
                case ErrorCodes.ERR_ISO15765_BAUD_SET_NONSTANDARD:
                case ErrorCodes.ERR_J1708_BAUD_SET_NONSTANDARD:
                case (ErrorCodes)600:
                case (ErrorCodes)601:
                    // Rethrows the same exception object to Ping's caller instead of returning an
                    // Availability.
                    throw exception;

                case ErrorCodes.ERR_CLIENT_ALREADY_CONNECTED:
                case ErrorCodes.ERR_CLIENT_AREA_FULL:
                case ErrorCodes.ERR_DEVICE_IN_USE:
                case ErrorCodes.ERR_TX_QUEUE_FULL:
                case ErrorCodes.ERR_RX_QUEUE_FULL:
                case ErrorCodes.ERR_COMMAND_QUEUE_IS_FULL:
                case ErrorCodes.ERR_CONNECT_NOT_ALLOWED:
                case ErrorCodes.ERR_CHANGE_MODE_FAILED:
                case ErrorCodes.ERR_MULTIPLE_CLIENTS_CONNECTED:
                case ErrorCodes.ERR_HARDWARE_STATUS_CHANGE:
                case ErrorCodes.ERR_COMM_DEVICE_IN_USE:
                case ErrorCodes.ERR_MULTIPLE_CONNECTIONS_NOT_ALLOWED_NOW:
                case ErrorCodes.ERR_CONNECTION_BUSY:
                case ErrorCodes.ERR_ADAPTER_BUSY:
                case ErrorCodes.ERR_COMMAND_DELAYED_REPLY: // the command try again later
                    // These codes mean the adapter is reachable but held or saturated by another
                    // client or command.
                    return Availability.Busy;

                case ErrorCodes.ERR_ADAPTER_NOT_RESPONDING:
                case ErrorCodes.ERR_HARDWARE_NOT_RESPONDING:
                case ErrorCodes.ERR_CLIENT_DISCONNECTED:
                case ErrorCodes.ERR_LOST_COMMUNICATION_WITH_ECU:
                case ErrorCodes.ERR_WZC:
                case ErrorCodes.ERR_WLAN:
                case ErrorCodes.ERR_TCPIP:
                case ErrorCodes.ERR_MESSAGE_NOT_SENT:
                case ErrorCodes.ERR_WRONG_KEY:
                case ErrorCodes.ERR_INCOMPATIBLE_FIRMWARE:
                case ErrorCodes.ERR_ISO9141_WRONG_KEYWORD:
                case ErrorCodes.ERR_KEY_OFF:
                case ErrorCodes.ERR_TCP_TIMEOUT:
                case ErrorCodes.ERR_TCP_SETUP:
                case ErrorCodes.ERR_TRANSMISSION_ABORTED:
                case ErrorCodes.ERR_NOT_SUPPORTED_YET:
                case ErrorCodes.ERR_FAILURE:
                case ErrorCodes.ERR_INVALID_PARAMETERS:
                case ErrorCodes.ERR_COM_PORT_UNAVAILABLE:
                case ErrorCodes.ERR_MODULE_INITIALIZATION_ERROR:
                case ErrorCodes.ERR_INCOMPATIBLE_WLAN_DRIVER:
                case ErrorCodes.ERR_CHECKSUM_ERROR:
                case ErrorCodes.ERR_COMMAND_ABORTED:
                case ErrorCodes.ERR_PIN_SELECTION_ERROR:
                case ErrorCodes.ERR_PIN_SELECTION_IN_USE_ERROR:
                case ErrorCodes.ERR_PIN_SELECTION_FORMAT_ERROR:
                    // These codes mean the adapter, link or vehicle could not be reached or the
                    // request failed.
                    return Availability.Unavailable;

                //When using CAN and key is on, Veci does not answer connect requests
                case ErrorCodes.ERR_NEEDS_VEHIC_POWER: //Did not receive a response to the Service Connect request message. Turn on VECI power.
                    return Availability.Available;
                default:
                    // Any code not listed above also counts as unavailable.
                    return Availability.Unavailable;
            }
        }
        #endregion
        /// <summary>
        /// Returns null until GetRP1210FromIniFile has run.
        /// </summary>
        public virtual string Rp1210Version => rp1210;

        /// <summary>
        /// Two adapters are equal when both are Rp1210Adapter with the same RP1210 name (ordinal,
        /// case-sensitive) and device id. Null and other adapter types give false.
        /// </summary>
        public virtual bool Equals(IAdapter other)
        {
            var otherAdapter = other as Rp1210Adapter;

            return otherAdapter != null
                && Rp1210Name == otherAdapter.Rp1210Name
                && DeviceId == otherAdapter.DeviceId;
        }

        /// <summary>
        /// Maps a connect string to a protocol by case-insensitive prefix, testing in a fixed order
        /// so the first match wins; e.g. "ISO15765:Baud=500" returns Iso15765NetworkLayer.Protocol.
        /// </summary>
        static internal IProtocol EvaluateProtocol(string protocol)
        {
            if (protocol.StartsWith("ISO15765", StringComparison.OrdinalIgnoreCase))
            {
                return Iso15765NetworkLayer.Protocol;
            }

            if (protocol.StartsWith("CAN", StringComparison.OrdinalIgnoreCase))
            {
                return Iso11898DataLinkLayer.Protocol;
            }

            if (protocol.StartsWith("J1708", StringComparison.OrdinalIgnoreCase))
            {
                return SaeJ1587.Protocol;
            }

            //ISO13400_UDP:
            if (protocol.StartsWith("ISO13400_UDP", StringComparison.OrdinalIgnoreCase))
            {
                // An ISO13400_UDP string with neither IPVERSION=4 nor IPVERSION=6 matches none of
                // the later prefixes and ends in the ArgumentException below.
                if (protocol.ContainsInvariantCultureIgnoreCase("IPVERSION=4"))
                {
                    return Iso13400UdpIPv4.Protocol;
                }
                else if (protocol.ContainsInvariantCultureIgnoreCase("IPVERSION=6"))
                {
                    return Iso13400UdpIPv6.Protocol;
                }
            }

            if (protocol.StartsWith("ISO13400_TCP", StringComparison.OrdinalIgnoreCase))
            {
                return Iso13400NetworkLayer.Protocol;
            }

            if (protocol.StartsWith("ETH", StringComparison.OrdinalIgnoreCase))
            {
                return EthernetProtocol.Protocol;
            }

            // Reached for every string that matches no supported prefix.
            var message = $"Connect string \"{protocol}\" not supported";
            throw log.Error(new ArgumentException(message));
        }

        /// <summary>
        /// Get from Inifile
        /// </summary>
        internal string GetFromInifile(string section, string value)
        {
            // Section and key are looked up case-insensitively.
            if (IniFile != null)
            {
                return IniFile.GetSettingIgnoreCase(section, value);
            }
            // Callers get an empty string, not null, when no INI file was loaded, so their null
            // checks do not catch that case.
            return string.Empty;
        }

        /// <summary>
        /// Stores the upper-cased VendorInformation/Rp1210 value, e.g. "c" becomes "C".
        /// </summary>
        internal void GetRP1210FromIniFile()
        {
            // "B" applies only when the lookup returns null; with no INI file loaded the empty
            // string is stored instead.
            rp1210 = GetFromInifile(VendorInformation, RP1210Version) ?? "B";
            rp1210 = rp1210.ToUpper();
        }
    }
}
