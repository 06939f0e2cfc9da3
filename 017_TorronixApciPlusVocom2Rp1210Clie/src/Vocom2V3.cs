using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Text;
using Torronix.ApciPlus.AuthService;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.AuthService.Token;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

#region VOCOMII REMOTE CLIENT

/// <summary>
/// Adapter that talks RP1210 over TCP through Rp1210OnTcpIp and also serves DoIP discovery and
/// configuration over UDP. Every carrier it creates receives the same Rp1210OnTcpIp instance, and
/// Dispose releases it.
/// </summary>
public class Vocom2V3 : Rp1210Adapter, IDoipAdapter, IDetailedVersion
{
	#region Member fields

	///Platfrom Invokation
	protected Rp1210OnTcpIp? rp1210Dll;

	private static readonly DoubleLog log = new (typeof(Vocom2V3));

	private readonly BothLogs logBoth;

	private readonly Vocom2Rp1210ClienAdapterSettings defaultSettings1708;

	private readonly Vocom2Rp1210ClienAdapterSettings defaultSettingsCan;

	private readonly Vocom2Rp1210ClienAdapterSettings defaultDoipAdapterSettings;

	private readonly Vocom2Rp1210ClienAdapterSettings defaultCanAdapterFdSettings;

	private const int DefaultDoipBusSpeed = 500000;

	private readonly string rp1210Version = string.Empty;

	private IProtocol[] protocols;

	/// <summary>
	/// Every constructor overwrites this initializer with 100, so the value 1000 is never observed.
	/// </summary>
	private readonly int timestampWeight = 1000;

	private int AdapterPort = 27015;

	#endregion

	#region Constructors

	/// <summary>
	/// Creates the adapter on the default port.
	/// </summary>
	/// <param name="name">The adapter name.</param>
	/// <param name="description">The adapter description.</param>
	/// <param name="ipAddress">The IP address of the adapter.</param>
	/// <param name="useSsl">True if the connection shall use SSL/TLS.</param>
	public Vocom2V3(string name, string description, string ipAddress, bool useSsl)
		: base(name, description, 0, "VcomII32")
	{
		logBoth = new BothLogs(log);
		InitProtocols();
		timestampWeight = 100;
		rp1210Version = "c";
		rp1210Dll = new Rp1210OnTcpIp();
		// J1708 defaults to 9600 bit/s, CAN and DoIP to 500000, and CAN FD to 2000000. The FD
		// settings use the overload that takes useSsl second.
		defaultSettings1708 = new Vocom2Rp1210ClienAdapterSettings(ipAddress, 9600u, true, useSsl);
		defaultSettingsCan = new Vocom2Rp1210ClienAdapterSettings(ipAddress, 500000u, false, useSsl);
		defaultDoipAdapterSettings = new Vocom2Rp1210ClienAdapterSettings(ipAddress, DefaultDoipBusSpeed, false, useSsl);
		defaultCanAdapterFdSettings = new Vocom2Rp1210ClienAdapterSettings(ipAddress, useSsl, 2000000u, true);

		StringBuilder dllMajorVersion = new (80), dllMinorVersion = new (80), apiMajorVersion = new (80), apiMinorVersion = new (80);
		rp1210Dll.ReadVersion(dllMajorVersion, dllMinorVersion, apiMajorVersion, apiMinorVersion);
	}

	/// <summary>
	/// Creates the adapter on a specified port.
	/// </summary>
	/// <param name="name">The adapter name.</param>
	/// <param name="description">The adapter description.</param>
	/// <param name="ipAddress">The IP address of the adapter.</param>
	/// <param name="port">The port of the adapter.</param>
	/// <param name="useSsl">True if the connection shall use SSL/TLS.</param>
	public Vocom2V3(string name, string description, string ipAddress, int port, bool useSsl)
		: base(name, description, 0, "VcomII32")
	{
		logBoth = new BothLogs(log);
		// The port is set before anything else, so TryClientConnect connects on this port instead
		// of the default 27015.
		AdapterPort = port;
		InitProtocols();
		timestampWeight = 100;
		rp1210Version = "c";
		rp1210Dll = new Rp1210OnTcpIp();
		defaultSettings1708 = new Vocom2Rp1210ClienAdapterSettings(ipAddress, 9600u, true, useSsl);
		defaultSettingsCan = new Vocom2Rp1210ClienAdapterSettings(ipAddress, 500000u, false, useSsl);
		defaultDoipAdapterSettings = new Vocom2Rp1210ClienAdapterSettings(ipAddress, DefaultDoipBusSpeed, false, useSsl);
		defaultCanAdapterFdSettings = new Vocom2Rp1210ClienAdapterSettings(ipAddress, useSsl, 2000000u, true);

		StringBuilder dllMajorVersion = new (80), dllMinorVersion = new (80), apiMajorVersion = new (80), apiMinorVersion = new (80);
		rp1210Dll.ReadVersion(dllMajorVersion, dllMinorVersion, apiMajorVersion, apiMinorVersion);
	}

	/// <summary>
	/// Creates the adapter with a specified UDP connection factory.
	/// </summary>
	/// <param name="name">The adapter name.</param>
	/// <param name="description">The adapter description.</param>
	/// <param name="ipAddress">The IP address of the adapter.</param>
	/// <param name="useSsl">True if the connection shall use SSL/TLS.</param>
	/// <param name="udpConnectionFactory">The factory creating UDP connections.</param>
	internal Vocom2V3(string name, string description, string ipAddress, bool useSsl, IUdpConnectionFactory udpConnectionFactory)
		: base(name, description, 0, "VcomII32")
	{
		logBoth = new BothLogs(log);
		InitProtocols();
		timestampWeight = 100;
		rp1210Version = "c";
		rp1210Dll = new Rp1210OnTcpIp();
		defaultSettings1708 = new Vocom2Rp1210ClienAdapterSettings(ipAddress, 9600u, true, useSsl);
		defaultSettingsCan = new Vocom2Rp1210ClienAdapterSettings(ipAddress, 500000u, false, useSsl);
		defaultDoipAdapterSettings = new Vocom2Rp1210ClienAdapterSettings(ipAddress, DefaultDoipBusSpeed, false, useSsl);
		defaultCanAdapterFdSettings = new Vocom2Rp1210ClienAdapterSettings(ipAddress, useSsl, 2000000u, true);

		StringBuilder dllMajorVersion = new (80), dllMinorVersion = new (80), apiMajorVersion = new (80), apiMinorVersion = new (80);
		rp1210Dll.ReadVersion(dllMajorVersion, dllMinorVersion, apiMajorVersion, apiMinorVersion);

		// This replaces the factory from the field initializer, so listeners started afterwards
		// use the injected one.
		UdpConnectionFactory = udpConnectionFactory;
	}

	private void InitProtocols()
	{
		// The order of this list is the order exposed by Protocols.
		protocols = new List<IProtocol>
		{
			SaeJ1587.Protocol,
			Iso15765NetworkLayer.Protocol,
			Iso11898DataLinkLayer.Protocol,
			SaeJ1939.Protocol,
			Iso13400NetworkLayer.Protocol
		}.ToArray();
	}

	#endregion

	#region Adapter properties

	/// <summary>
	/// The weight of the timestamps delivered by the adapter.
	/// </summary>
	public override int TimestampWeight
	{
		get { return timestampWeight; }
	}

	/// <summary>
	/// The RP1210 version of the adapter.
	/// </summary>
	public override string Rp1210Version
	{
		get { return rp1210Version; }
	}

	/// <summary>
	/// The protocols supported by the adapter.
	/// </summary>
	public override IProtocol[] Protocols
	{
		get { return protocols; }
	}

	/// <summary>
	/// Returns the default adapter settings for a protocol.
	/// </summary>
	/// <param name="protocol">The protocol.</param>
	/// <returns>The default settings, or null if the protocol is not supported.</returns>
	public override IAdapterSettings? GetDefaultAdapterSettings(IProtocol protocol)
	{
		if (protocol is SaeJ1587)
		{
			return defaultSettings1708;
		}

		if (protocol is Iso15765NetworkLayer || protocol is Iso11898DataLinkLayer || protocol is Io || protocol is SaeJ1939)
		{
			return defaultSettingsCan;
		}

		// Iso13400Udp and Iso11898FdDataLinkLayer are not in Protocols but still get defaults
		// here.
		if (protocol is Iso13400Udp || protocol is Iso13400NetworkLayer)
		{
			return defaultDoipAdapterSettings;
		}

		if (protocol is Iso11898FdDataLinkLayer)
		{
			return defaultCanAdapterFdSettings;
		}

		// Any other protocol has no default settings.
		return null;
	}

	#endregion

	/// <summary>
	/// IEnumerable collection of a HardwareStaus structure.
	/// </summary>
	/// <param name="connection">A connection from which we get the hardware status.</param>
	/// <returns>An IEnumerable collection of a HardwareStaus structure listing all CAN, J1708, and J1939 communication channels along with their bus OFF or HARDWARE error status (TRUE / FALSE).</returns>
	/// <exception cref="Rp1210Exception">Thrown when the hardware status cannot be read.</exception>
	public IHardwareStatus GetHardwareStatus(IConnection connection)
	{
		// Hardware status reads are serialized on the base class's SyncObject.
		lock (SyncObject)
		{
			IConnectionInfo info = connection.Info;
			Check.NotNull.Require(logBoth, connection.Info, "connection.Info");
			IRp1210Connection carrier = connection.Info.Carrier as IRp1210Connection;
			Check.NotNull.Require(logBoth, connection.Info.Carrier, "connection.Info");
			// A status of zero means success. Any other value is thrown with the carrier attached.
			short status = carrier.GetHardwareStatus(out byte[] clientStatus, 0);

			if (status != 0)
			{
				throw logBoth.Error(new Rp1210Exception(Rp1210Function.GetHardwareStatus, status, carrier, this));
			}

			return new Rp1210HardwareStatus(clientStatus);
		}
	}

	#region Public method

	/// <summary>
	/// Authenticate in order to Reserve the Adapter for secure communication (SSL/TLS).
	/// </summary>
	[RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
	[RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
	public async Task ReserveAdapterAsync(IAuthService authService)
	{
		// A service implementing both interfaces is handled as an IRequestAuthService, since that
		// test comes first. Any other type throws ArgumentException.
		if (authService is IRequestAuthService requestAuthService)
		{
			await ReserveAdapterAsync(requestAuthService);
		}
		else if (authService is ITokenAuthService tokenAuthService)
		{
			await ReserveAdapterAsync(tokenAuthService);
		}
		else
		{
			throw logBoth.Error(new ArgumentException($"Unsupported auth service type: {authService.GetType()}.", nameof(authService)));
		}
	}

	[RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
	[RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
	public async Task ReserveAdapterAsync(IRequestAuthService authService)
	{
		ArgumentNullException.ThrowIfNull(authService);
		await ReserveAdapterAsync(
			async () => await rp1210Dll.StreamConnectAsync(authService, defaultSettingsCan.IpAddress));
	}

	[RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
	[RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
	public async Task ReserveAdapterAsync(ITokenAuthService authService)
	{
		ArgumentNullException.ThrowIfNull(authService);
		await ReserveAdapterAsync(
			async () => await rp1210Dll.StreamConnectAsync(authService, defaultSettingsCan.IpAddress));
	}

	[RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
	[RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
	private async Task ReserveAdapterAsync(Func<Task<short>> connect)
	{
		logBoth.State("Reserving adapter for secure communication (SSL/TLS).");
		var result = await connect();
		// On any nonzero result the stream is disconnected before the exception is thrown.
		if (result != 0)
		{
			ReleaseAdapter();
			throw logBoth.Error(new Vocom2V3Exception("The Authentication againts the VocomII V3 Dongle failed."));
		}
	}

	public void ReleaseAdapter()
	{
		rp1210Dll.StreamDisconnect();
	}

	/// <summary>
	/// Establish the connection by sending a Client Connect() request to the RP1210 dll and returns the connection,
	/// provided the connection is established.
	/// </summary>
	/// <remarks>
	/// While connecting to a CAN device using a protocol name "CAN", ensure that an explicit bus has already been established(using ECU programming tools) for the CAN device
	/// at adapter's default CAN settings (specified in defaultSettingsCan)
	/// </remarks>
	/// <param name="deviceId">The device Id.</param>
	/// <param name="protocol">The protocol database name.</param>
	/// <param name="txBufferSize">The transmit buffer size.</param>
	/// <param name="rcvBufferSize">The receiver buffer size.</param>
	/// <param name="isAppPacketizingIncomingMsgs">The incoming application messages.</param>
	/// <returns>The RP1210 client connection.</returns>
	/// <exception cref="Rp1210Exception">Thrown when the connection is failed to create.</exception>
	public override IRp1210Connection ClientConnect(
		short deviceId,
		string protocol,
		int txBufferSize,
		int rcvBufferSize,
		short isAppPacketizingIncomingMsgs)
	{
		Exception? ex = TryClientConnect(deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, out IRp1210Connection? connection);
		if (ex != null)
		{
			throw logBoth.Error(ex);
		}

		// TryClientConnect sets connection on every path that returns null, so the null-forgiving
		// operator holds here.
		return connection!;
	}

	public bool DoIPAvailable(IRp1210Connection connection)
	{
		//Always return true
		return true;
	}
	#endregion

	#region RP1210 methods

	/// <summary>
	/// Tries to connect a client on the adapter.
	/// </summary>
	/// <param name="deviceId">The device Id.</param>
	/// <param name="protocol">The protocol database name.</param>
	/// <param name="txBufferSize">The transmit buffer size.</param>
	/// <param name="rcvBufferSize">The receiver buffer size.</param>
	/// <param name="isAppPacketizingIncomingMsgs">The incoming application messages.</param>
	/// <param name="connection">The created connection, or null on failure.</param>
	/// <returns>Null on success, otherwise the exception describing the failure.</returns>
	internal override Exception? TryClientConnect(
		short deviceId,
		string protocol,
		int txBufferSize,
		int rcvBufferSize,
		short isAppPacketizingIncomingMsgs,
		out IRp1210Connection? connection)
	{
		connection = null;
		using (log.Private.TraceMethod("ClientConnect"))
		{
			log.Private.Debug("DeviceId: {0}, Protocol: {1}", deviceId, protocol);
			short clientId = rp1210Dll.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, AdapterPort);

			// Client ids are valid only from 0 to 127. Any other value is an error code, which is
			// looked up for its description and returned rather than thrown.
			if (clientId < 0 || clientId > 127)
			{
				GetErrorMsg(clientId, out string? description);
				return new Rp1210Exception(Rp1210Function.ClientConnect, clientId, this, description);
			}

			// DoIPAvailable always returns true, and connection is still null here, so the
			// protocol name alone picks the carrier. Names starting with "ISO13400" get a
			// Vocom2V3DoipCarrier; everything else gets a VocomIIV3Rp1210Carrier.
			if (protocol.StartsWith("ISO13400") && DoIPAvailable(connection))
			{
				connection = new Vocom2V3DoipCarrier(clientId, this, rp1210Dll);
			}
			else
			{
				connection = new VocomIIV3Rp1210Carrier(clientId, this, rp1210Dll);
			}

			return null;
		}
	}

	/// <summary>
	/// Tries to connect and disconnect a client in order to verify that the adapter answers.
	/// </summary>
	/// <param name="deviceId">The device Id.</param>
	/// <param name="protocol">The protocol database name.</param>
	/// <param name="txBufferSize">The transmit buffer size.</param>
	/// <param name="rcvBufferSize">The receiver buffer size.</param>
	/// <param name="isAppPacketizingIncomingMsgs">The incoming application messages.</param>
	/// <returns>Null on success, otherwise the exception describing the failure.</returns>
	internal override Exception? TryPingAdapter(
		short deviceId,
		string protocol,
		int txBufferSize,
		int rcvBufferSize,
		short isAppPacketizingIncomingMsgs)
	{
		// The client is connected and then disconnected immediately. Only the id range check
		// decides success.
		short clientId = rp1210Dll.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, AdapterPort);

		if (clientId < 0 || clientId > 127)
		{
			GetErrorMsg(clientId, out string? description);
			return new Rp1210Exception(Rp1210Function.ClientConnect, clientId, this, description);
		}

		rp1210Dll.ClientDisconnect(clientId);
		return null;
	}

	/// <summary>
	/// Reads the versions of the RP1210 library and API.
	/// </summary>
	public override void ReadVersion(out string dllMajorVersion, out string dllMinorVersion, out string apiMajorVersion, out string apiMinorVersion)
	{
		StringBuilder dllMajor = new (2), dllMinor = new (2), apiMajor = new (2), apiMinor = new (2);

		rp1210Dll.ReadVersion(dllMajor, dllMinor, apiMajor, apiMinor);

		dllMajorVersion = dllMajor.ToString();
		dllMinorVersion = dllMinor.ToString();
		apiMajorVersion = apiMajor.ToString();
		apiMinorVersion = apiMinor.ToString();
	}

	/// <summary>
	/// Returns a specific RP1210 error message comprising of
	/// associated error code and description.
	/// </summary>
	/// <param name="errorCode">RP1210 API Error Code.</param>
	/// <param name="description">RP1210 API Error Code Description</param>
	/// <returns>DLL Return Status or an Error Message associated with the error code, if any.</returns>
	public override short GetErrorMsg(short errorCode, out string? description)
	{
		StringBuilder strBuilder = new (80);

		//Platform-Invokation
		short status = rp1210Dll.GetErrorMsg(errorCode, strBuilder);

		// On failure the description is an empty string, never null. The status is returned either
		// way.
		if (status == 0)
		{
			description = strBuilder.ToString();
			return status;
		}

		description = string.Empty;
		return status;
	}
	#endregion
	#region RP1210.NET

	/// <summary>
	/// Determines if the adapter has a CAN auto baud rate.
	/// </summary>
	/// <returns>
	/// True if the adapter supports automatic baud detection.
	/// False in all other instances.
	/// </returns>
	public override bool SupportsCanAutoBaud
	{
		get { return true; }
	}

	/// <summary>
	/// Lists the available J1939 Message formats (always PDU1-like) supported by the Adapter. 
	/// </summary>
	internal override IList<int> J1939FormatsSupported
	{
		get { return new List<int> { 1, 2 }; }
	}

	/// <summary>
	/// Determines if the device is a DoIP device.
	/// </summary>
	[Obsolete("Not Supported,Implemented due to interface")]    
	public bool IsDoipEntity
	{
		get => throw new NotSupportedException("Not Supported,Implemented due to interface");
	}
	
	#endregion

	/// <summary>
	/// Obtains available number of channels supported by the adapter.
	/// </summary>
	/// <param name="protocol"></param>
	/// <returns>Returns available channels</returns>    
	public override int GetNumberOfChannels(IProtocol protocol)
	{
		// CAN-based protocols and J1939 report two channels. Every other protocol, J1708 included,
		// reports one.
		if (protocol is Iso11898DataLinkLayer || protocol is Iso15765NetworkLayer || protocol is SaeJ1939)
		{
			return 2;
		}
		else
		{
			return 1;
		}
	}

	#region IDisposable
	protected virtual void Dispose(bool disposing)
	{
		// Nulling the field makes repeated calls a no-op.
		if (rp1210Dll != null)
		{
			rp1210Dll.Dispose();
			rp1210Dll = null;
		}
	}

	~Vocom2V3() // The finalizer
	{
		Dispose(false);
	}


	public void Dispose()
	{
		// disposing == true, so free both managed and unmanaged resources.
		Dispose(true);

		//Suppress Finalizer to prevent Finalizer&Dispose from running "in parallel"
		GC.SuppressFinalize(this);
	}
	#endregion

	public string GetFirmwareVersion(IConnection connection)
	{

		if (connection.Adapter.Equals(this))
		{
			StringBuilder dllMajorVersion = new (), dllMinorVersion = new (), newFirmwareMajor = new ();

			// The carrier must be a VocomIIV3Rp1210Carrier; for any other carrier type the direct
			// cast throws InvalidCastException. Of the three values read, only the third is
			// returned.
			rp1210Dll.ReadDetailedVersion(((VocomIIV3Rp1210Carrier)connection.Info.Carrier).ClientId, dllMajorVersion, dllMinorVersion, newFirmwareMajor);

			return newFirmwareMajor.ToString();
		}
		else
		{
			throw logBoth.Error(new ArgumentException("The connection is connected on another adapter."));
		}
	}

	public string GetDllFileVersion(IConnection connection)
	{

		if (connection.Adapter.Equals(this))
		{
			StringBuilder dllMajorVersion = new (), dllMinorVersion = new (), newFirmwareMajor = new ();

			// This is the same read as in GetFirmwareVersion, but here only the second value is
			// returned.
			rp1210Dll.ReadDetailedVersion(((VocomIIV3Rp1210Carrier)connection.Info.Carrier).ClientId, dllMajorVersion, dllMinorVersion, newFirmwareMajor);

			return dllMinorVersion.ToString();
		}
		else
		{
			throw logBoth.Error(new ArgumentException("The connection is connected on another adapter."));
		}
	}

	#region Udp Listener
	/// <summary>
	/// Guards udpConnectionPerIpVersion, which holds at most one UDP connection per IP version.
	/// </summary>
	private readonly Lock _lockUdpConnectionPerIpVersion = new ();

	private readonly Dictionary<IpVersion, UdpConnection> udpConnectionPerIpVersion = new ();

	/// <summary>
	/// Raised from the listener callback for every received DoIP message.
	/// </summary>
	public event UdpReceiveHandler UdpReceived;

	private readonly IUdpConnectionFactory UdpConnectionFactory = new UdpConnectionFactory();

	/// <summary>
	/// Create a Server listen socket and waits for a client on specified Ip version.
	/// </summary>
	/// <param name="ipVersion">IPv4 or IPv6</param>
	/// <returns>An connection object.</returns>
	public IConnection StartUdpListener(IpVersion ipVersion)
	{
		lock (_lockUdpConnectionPerIpVersion)
		{
			if (udpConnectionPerIpVersion.ContainsKey(ipVersion))
			{
				throw logBoth.Error(new UdpListenerAlreadyStartedException("UDP listener already started."));
			}

			// The entry is stored and Closed is hooked under the same lock, so a second call for
			// the same IP version sees the key and throws.
			udpConnectionPerIpVersion[ipVersion] = UdpConnectionFactory.Connect(ipVersion, this, ReceivedUdpMessageRaise);
			udpConnectionPerIpVersion[ipVersion].connection.Closed += Connection_Closed;
			return udpConnectionPerIpVersion[ipVersion].connection;
		}
	}

	private void Connection_Closed(IConnection connection)
	{
		foreach (var udpConnection in udpConnectionPerIpVersion)
		{
			if (udpConnection.Value.connection == connection)
			{
				udpConnectionPerIpVersion.Remove(udpConnection.Key);
				// The break is required: the dictionary was just modified, so continuing the
				// foreach would throw InvalidOperationException.
				break;
			}
		}
	}

	private void ReceivedUdpMessageRaise(IDoipAdapter sender, DoipReceivedMessage message)
	{
		UdpReceived?.Invoke(sender, message);
	}

	/// <summary>
	/// Close connection. Close Rp1210 if no connection is open.
	/// </summary>
	public void CloseUdp()
	{
		lock (_lockUdpConnectionPerIpVersion)
		{

			// Iterating a copy of the values lets entries leave the dictionary while the loop runs
			// without breaking the enumeration.
			foreach (var connection in new List<UdpConnection>(udpConnectionPerIpVersion.Values))
			{   //Connection_Closed will remove connection from udpConnectionPerIpVersion
				connection.Close();
			}
			//Redundant
			udpConnectionPerIpVersion.Clear();
		}

	}

	/// <summary>
	/// Close connection. Close Rp1210 if no connection is open for specified Ip version.
	/// </summary>
	/// <param name="ipVersion">IPv4 or IPv6</param>
	public void CloseUdp(IpVersion ipVersion)
	{
		lock (_lockUdpConnectionPerIpVersion)
		{
			if (udpConnectionPerIpVersion.TryGetValue(ipVersion, out UdpConnection? udpConnection) && udpConnection != null)
			{
				udpConnection.Close();
				// Remove just returns false if the entry is already gone, so calling it after
				// Close is harmless either way.
				udpConnectionPerIpVersion.Remove(ipVersion);
			}
		}
	}


	/// <summary>
	/// Send multicast UDP on specified IP version. The VocomII V3 adapter will send reply with a DoipVehicleIdentificationResponse using <see cref="UdpReceiveHandler"/>.
	/// </summary>
	/// <param name="ipVersion">The IP version should be IPv4.</param>
	public void RequestVehicleIdentification(IpVersion ipVersion)
	{
		// IPv6 requests return silently without sending anything. Only IPv4 is served.
		if (ipVersion == IpVersion.V6)
		{
			return;
		}

		lock (_lockUdpConnectionPerIpVersion)
		{
			if (!udpConnectionPerIpVersion.TryGetValue(ipVersion, out UdpConnection udpConnection))
			{
				throw new UpdListenerNotStartedException("UDP listener not started.");
			}

			VehicleIdentificationRequest request = new ();
			byte[] data = request.Bytes;
			IPEndPoint multiCastEndPoint = GetMultiCastEndPoint(ipVersion);
			// Only the endpoint's address is passed to SendMessage. The port in the endpoint is
			// not forwarded.
			udpConnection.Handler.SendMessage(data, multiCastEndPoint.Address);
		}

	}

	private IPEndPoint GetMultiCastEndPoint(IpVersion ipVersion)
	{
		if (ipVersion == IpVersion.V6)
		{
			return null;
		}

		System.Net.IPAddress address = System.Net.IPAddress.Broadcast;
		return new IPEndPoint(address, 13400);
	}

	/// <summary>
	/// Send a request to the DoIP entity to determine its status. The status is returned in a <see cref="DoipEntityStatusResponse"/> using <see cref="UdpReceiveHandler"/>.
	/// </summary>
	/// <param name="ipAddress">Unicast IP address of target. Only IPv4 is supported.</param>
	public void RequestEntityStatus(System.Net.IPAddress ipAddress)
	{
		// Non-IPv4 addresses are ignored silently, and the request always goes through the IPv4
		// listener.
		if (ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
		{
			return;
		}

		lock (_lockUdpConnectionPerIpVersion)
		{
			if (!udpConnectionPerIpVersion.TryGetValue(IpVersion.V4, out UdpConnection udpConnection))
			{
				throw new UpdListenerNotStartedException("UDP listener not started.");
			}

			DoipEntityStatusRequest request = new ();
			byte[] data = request.Bytes;
			IPEndPoint ipEndPoint = new (ipAddress, 13400);
			udpConnection.Handler.SendMessage(data, ipEndPoint.Address);
		}

	}

	/// <summary>
	/// Send a request to the DoIP entity for its diagnostic power mode information.
	/// </summary>
	/// <param name="ipAddress">Unicast IP address of target. Only IPv4 is supported.</param>
	public void RequestPowerMode(System.Net.IPAddress ipAddress)
	{
		if (ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
		{
			return;
		}

		lock (_lockUdpConnectionPerIpVersion)
		{
			if (!udpConnectionPerIpVersion.TryGetValue(IpVersion.V4, out UdpConnection udpConnection))
			{
				throw new UpdListenerNotStartedException("UDP listener not started.");
			}

			DiagnosticPowerModeInformationRequest request = new DiagnosticPowerModeInformationRequest();
			byte[] data = request.Bytes;
			IPEndPoint endPoint = new IPEndPoint(ipAddress, 13400);
			udpConnection.Handler.SendMessage(data, endPoint.Address);
		}

	}

	/// <summary>
	/// Send multicast UDP on specified IP version.
	/// </summary>
	/// <param name="ipVersion">The IP version should be IPv4.</param>
	/// <param name="eid">A 6 byte array of the eid data.</param>
	public void RequestVehicleIdentificationWithEid(IpVersion ipVersion, byte[] eid)
	{
		if (ipVersion == IpVersion.V6)
		{
			return;
		}

		lock (_lockUdpConnectionPerIpVersion)
		{
			if (!udpConnectionPerIpVersion.TryGetValue(ipVersion, out UdpConnection udpConnection))
			{
				throw new UpdListenerNotStartedException("UDP listener not started.");
			}

			VehicleIdentificationRequestWithEid request = new (eid);
			byte[] data = request.Bytes;
			IPEndPoint multiCastEndPoint = GetMultiCastEndPoint(ipVersion);
			udpConnection.Handler.SendMessage(data, multiCastEndPoint.Address);
		}

	}

	/// <summary>
	/// Send multicast UDP on specified IP version.
	/// </summary>
	/// <param name="ipVersion">The IP version should be IPv4.</param>
	/// <param name="vin">A string containing VIN for target.</param>
	public void RequestVehicleIdentificationWithVin(IpVersion ipVersion, string vin)
	{
		if (ipVersion == IpVersion.V6)
		{
			return;
		}

		lock (_lockUdpConnectionPerIpVersion)
		{
			if (!udpConnectionPerIpVersion.TryGetValue(ipVersion, out UdpConnection udpConnection))
			{
				throw new UpdListenerNotStartedException("UDP listener not started.");
			}

			VehicleIdentificationRequestWithVin request = new (vin);
			byte[] data = request.Bytes;
			IPEndPoint multiCastEndPoint = GetMultiCastEndPoint(ipVersion);
			udpConnection.Handler.SendMessage(data, multiCastEndPoint.Address);
		}

	}

	/// <summary>
	/// Not supported by this adapter.
	/// </summary>
	/// <param name="ipAddress">The IP address of the target.</param>
	[Obsolete("Not Supported, Implemented due to interface")]
	public void RequestVehicleIdentification(System.Net.IPAddress ipAddress)
	{
		throw new NotSupportedException("Not Supported, Implemented due to interface");
	}

	/// <summary>
	/// Get a string for logs.
	/// </summary>
	/// <returns>A simplified string for VocomIIV3 DoIP.</returns>
	public string ToString(IpVersion ipVersion)
	{
		return ToString();
	}

	#endregion

	#region Commands towards the adapter

	/// <summary>
	/// Ids of the custom commands passed to SendCommand. Each member's comment gives the payload or
	/// return convention the adapter uses for it.
	/// </summary>
	private enum DoipCommands
	{
     	/// <summary>
     	/// Members after this one take consecutive ids, so GetDoipTcpConnectionStatus is 1001 and
     	/// TriggerDoipDetect is 1008. Inserting or reordering members changes the command ids sent
     	/// to the adapter.
     	/// </summary>
     	SetDoipIpAssignment = 1000, //The last byte is a reset parameter for the DHCP server. If reset is 1, the DHCP server will send a client reconfig message if it changes from static ip to dynamic ip.
		GetDoipTcpConnectionStatus, //Return 0 if there is an active conenction using DoipIP layer, otherwise 1
		GetDoipConfiguration, //return 0-> DoipConfiguration.NoEthernet, 1-> DoipConfiguration.EthernetConfigurationA, 2-> DoipConfiguration.EthenetConfigurationB, 255 error. Currently uses DoipConfiguration values
		SetDoipActivationLine, //Byte value sent with command 0 - off, 1 - active.
		SetDoipConfiguration, //Byte value sent with command 0 - DoipConfiguration.NoEthernet, 1 - DoipConfiguration.EthernetConfigurationA, 2 - DoipConfiguration.EthernetConfigurationB
		GetDoipActivationLine, //0- off, 1- on, 255- error
		GetDoipIpAddress, //The return is 40 bytes long. The first byte should be 0x06 (IPv6) or 0x00 IPv4. The last 4 or 16 bytes contains IP address in network byte order
		GetDoipIpAssignment, //The return is 40 bytes long. The first byte: bit 0 - dynamic, bit 1 - APIPA, bit 2 - DHCP server. 2 bytes port number in network byte order. 2 bytes reserverd. 16 bytes static ip. 16 bytes subnet mask
		TriggerDoipDetect, //Returns 0 on succes, otherwise an error code.
	}

	/// <summary>
	/// Retrieve the DoIP configuration from the VocomII V3.
	/// </summary>
	/// <returns>The DoIP configuration.</returns>
	public DoipConfiguration GetDoipConfiguration()
	{
		// These convenience overloads open an IPv4 UDP listener for a single call and dispose it
		// afterwards. StartUdpListener throws UdpListenerAlreadyStartedException when an IPv4
		// listener is already registered, so they fail while one is open.
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			return GetDoipConfiguration(connection);
		}
	}

	/// <summary>
	/// Retrieve the DoIP configuration from the VocomII V3.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <returns>The DoIP configuration.</returns>
	public DoipConfiguration GetDoipConfiguration(IConnection connection)
	{
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier;
		if (carrier != null && connection.Adapter.Equals(this))
		{
			// The status is cast to DoipConfiguration exactly as returned. Statuses of 127 and
			// above are reported as error codes instead.
			short status = carrier.SendCommand((short)DoipCommands.GetDoipConfiguration, Array.Empty<byte>(), 0);
			if (status < 127)
			{
				return (DoipConfiguration)status;
			}

			throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
		}

		throw new ConnectionException("The connection does not belong to this adapter.");
	}

	/// <summary>
	/// Set the DoIP configuration of the VocomII V3.
	/// </summary>
	/// <param name="configuration">Configuration</param>
	public void SetDoipConfiguration(DoipConfiguration configuration)
	{
		// Same pattern as GetDoipConfiguration(): it fails while an IPv4 listener is already
		// running.
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			SetDoipConfiguration(connection, configuration);
		}
	}

	/// <summary>
	/// Set the DoIP configuration of the VocomII V3.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <param name="configuration">Configuration</param>
	public void SetDoipConfiguration(IConnection connection, DoipConfiguration configuration)
	{
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier ?? throw new ConnectionException("Wrong type of connection");
		// The enum value is shifted down by one before it is sent, so enum values 1, 2 and 3
		// travel as bytes 0, 1 and 2. An enum value of 0 becomes -1, which the unchecked byte cast
		// turns into 255, so it is rejected together with anything above 3.
		byte value = (byte)((int)configuration - 1);
		if (value > 2)
		{
			throw new ArgumentOutOfRangeException(nameof(configuration), configuration, "Valid values are: NoEthernet, EthernetConfigurationA and EthernetConfigurationB.");
		}

		byte[] payLoad = new byte[] { value };
		short status = carrier.SendCommand((short)DoipCommands.SetDoipConfiguration, payLoad, 1);
		if (status != 0)
		{
			throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
		}
	}

	/// <summary>
	/// Retrieve the state of the DoIP activation line.
	/// </summary>
	/// <returns>The activation line state.</returns>
	public ActivationLineState GetActivationLine()
	{
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			return GetActivationLine(connection);
		}
	}

	/// <summary>
	/// Retrieve the state of the DoIP activation line.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <returns>The activation line state.</returns>
	public ActivationLineState GetActivationLine(IConnection connection)
	{
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier ?? throw new ConnectionException("Wrong type of connection");
		// No payload is sent. Only 0 and 1 are valid answers; any other status is thrown as an
		// Rp1210Exception.
		short status = carrier.SendCommand((short)DoipCommands.GetDoipActivationLine, null, 0);
		if (status == 0)
		{
			return ActivationLineState.Inactive;
		}

		if (status == 1)
		{
			return ActivationLineState.Active;
		}

		throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
	}

	/// <summary>
	/// Set the state of the DoIP activation line.
	/// </summary>
	/// <param name="state">The activation line state.</param>
	public void SetActivationLine(ActivationLineState state)
	{
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			SetActivationLine(connection, state);
		}
	}

	/// <summary>
	/// Set the state of the DoIP activation line.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <param name="state">The activation line state.</param>
	public void SetActivationLine(IConnection connection, ActivationLineState state)
	{
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier ?? throw new ConnectionException("Wrong type of connection");
		// The enum's numeric value is sent unchanged as the single payload byte.
		byte[] payLoad = new byte[] { (byte)state };
		short status = carrier.SendCommand((short)DoipCommands.SetDoipActivationLine, payLoad, 1);
		if (status != 0)
		{
			throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
		}
	}

	/// <summary>
	/// Retrieve the DoIP IP address of the VocomII V3.
	/// </summary>
	/// <returns>The IP address.</returns>
	public System.Net.IPAddress GetIpAddress()
	{
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			return GetIpAddress(connection);
		}
	}

	/// <summary>
	/// Retrieve the DoIP IP address of the VocomII V3.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <returns>The IP address.</returns>
	public System.Net.IPAddress GetIpAddress(IConnection connection)
	{
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier ?? throw new ConnectionException("Wrong type of connection");
		// The same buffer carries the request and the reply. Its first byte is zero when the
		// command is sent.
		byte[] payLoad = new byte[40];
		payLoad[0] = 0;
		short status = carrier.SendCommand((short)DoipCommands.GetDoipIpAddress, payLoad, (short)payLoad.Length);
		if (status != 0)
		{
			throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
		}

		// The reply is read as text, not as raw address bytes. Latin-1 maps each byte to one
		// character, 0x01 and NUL characters are trimmed from both ends, and the rest must parse
		// as an address or an exception is thrown.
		string text = Encoding.Latin1.GetString(payLoad).Trim('\u0001', '\0');
		if (!System.Net.IPAddress.TryParse(text, out System.Net.IPAddress? ipAddress))
		{
			throw new Exception("Adapter returned strange ip address: " + text);
		}

		return ipAddress;
	}

	/// <summary>
	/// Set a static DoIP IP address on the VocomII V3.
	/// </summary>
	/// <param name="ipAddress">The IP address.</param>
	public void SetIpAddress(System.Net.IPAddress ipAddress)
	{
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			SetIpAddress(connection, ipAddress);
		}
	}

	/// <summary>
	/// Set a static DoIP IP address on the VocomII V3.
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <param name="ipAddress">The IP address.</param>
	public void SetIpAddress(IConnection connection, System.Net.IPAddress ipAddress)
	{
		Vocom2V3DoipIpAssignmentConfiguration config = Vocom2V3DoipIpAssignmentConfiguration.DefaultConfig;
		// The three dynamic options are cleared, so the static address is the only assignment mode
		// left set.
		config.StaticIp = ipAddress;
		config.DynamicIp = false;
		config.APIPA = false;
		config.DHCPServer = false;
		SetDoipIpAssignment(connection, config);
	}

	/// <summary>
	/// Set DoIP IP assignment
	/// </summary>
	/// <param name="connection">Connection</param>
	/// <param name="config">Configuration</param>
	public void SetDoipIpAssignment(IConnection connection, Vocom2V3DoipIpAssignmentConfiguration config)
	{
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier ?? throw new ConnectionException("Wrong type of connection");
		// The payload length is whatever GetBytes produces, sent as a short.
		byte[] payLoad = config.GetBytes();
		short status = carrier.SendCommand((short) DoipCommands.SetDoipIpAssignment, payLoad, (short)payLoad.Length);
		if (status != 0)
		{
			throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
		}
	}

	/// <summary>
	/// Retrieve the IP assignment from the VocomII V3
	/// </summary>
	/// <param name="connection"></param>
	/// <returns>DoIP IP assignment object.</returns>
	public Vocom2V3DoipIpAssignmentConfiguration GetDoipIpAssignment(IConnection connection)
	{
		int size = 100;
		byte[]? payLoad;
		VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier ?? throw new ConnectionException("Wrong type of connection");
		short status = 0;
		// The buffer size doubles before every attempt, so the first request uses 200 bytes, then
		// 400, 800 and so on. The loop repeats only while the adapter answers with status 0x85 or
		// 0x8d; any other status ends it.
		do
        {
            size *= 2;
            payLoad = new byte[size];
            status = carrier.SendCommand((short)DoipCommands.GetDoipIpAssignment, payLoad, (short)payLoad.Length);
        } while (status == 0x85 || status == 0x8d);

        if (status != 0)
        {
			throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, connection.Adapter);
		}

		// The configuration is built from the buffer of the last attempt, the one whose status
		// ended the loop.
		return new Vocom2V3DoipIpAssignmentConfiguration(payLoad);
	}

	/// <summary>
	/// Sets the default DoIP IP assignment on the doip firmware, this is only required once during first time of flash from vehicle but provides infrastructure to configure default DoIP ip assignment. 
	/// </summary>
	/// <param name="connection"></param>
	public void SetDefaultDoipIpAssignment(IConnection connection)
	{
		//interface card will throw error in case if we try to write existing IP configuration repeatedly,Hence added a gate here
		Vocom2V3DoipIpAssignmentConfiguration current = GetDoipIpAssignment(connection);

		// When the current assignment already equals DefaultConfig, the method returns after a
		// single read and sends no write.
		if (current.Same(Vocom2V3DoipIpAssignmentConfiguration.DefaultConfig))
			return;
		else
			SetDoipIpAssignment(connection, Vocom2V3DoipIpAssignmentConfiguration.DefaultConfig);
	}

	/// <summary>
	/// Tell connected VocomIIV3 to start listening for a DoIP device.
	/// </summary>
	public void TriggerDoipDetect()
	{
		using (var connection = StartUdpListener(IpVersion.V4))
		{
			VocomIIV3Rp1210Carrier? carrier = connection.Info.Carrier as VocomIIV3Rp1210Carrier;
			// Detection is triggered only through a VocomIIV3Rp1210Carrier whose connection
			// belongs to this adapter. Anything else throws ConnectionException.
			if (carrier != null && connection.Adapter.Equals(this))
			{
				byte[] payload = Array.Empty<byte>();
				short status = carrier.SendCommand((short)DoipCommands.TriggerDoipDetect, payload, (short)payload.Length);
				if (status != 0)
				{
					throw new Rp1210Exception(Rp1210Function.SendCommand, (ErrorCodes)status, carrier, this);
				}
			}
			else
			{
				throw new ConnectionException("The connection does not belong to this adapter.");
			}
		}
	}
	#endregion
}

#endregion
