using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Text;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.GenericRp1210
{
	/// <summary>
	/// The Generic RP1210 Adapter that defines a connection to a dynamic loaded Dll using RP1210 protocol.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public class GenericRp1210Adapter : Rp1210Adapter, IDisposable, IDetailedVersion, IDoipAdapter
	{
#if DEBUG
		private static readonly BothLogs log = new(new DoubleLog(typeof(GenericRp1210Adapter)));
#else
        private static readonly BothLogs log = new BothLogs(new DoubleLog (typeof(GenericRp1210Adapter)));
#endif
		private Rp1210DynamicLoader? rp1210Dll;
		private readonly Rp1210AdapterSettingsBase? defaultSettings1708;
		private readonly Rp1210AdapterSettingsBase? defaultSettingsCan;
		private IProtocol[]? protocols;
		private string rp1210Version = string.Empty;
		private bool supportBaudOnJ1708 = false;
		private int timestampWeight = 1000;

		private const Int16 MinValidId = 0;
		private const Int16 MaxValidId = 127;

		private EthernetAdapter? ethernetAdapter;

		public GenericRp1210Adapter(string name, string description, Int16 deviceId, string rp1210Name, string dllPath)
			: base(name, description, deviceId, rp1210Name)
		{
			Check.Require(log, dllPath != null, nameof(dllPath), "dllPath can't be null.");

			ParseIniFile();

			rp1210Dll = new Rp1210DynamicLoader(dllPath, rp1210Version);

			if (protocols!.Contains(SaeJ1587.Protocol))
			{
				if (rp1210Dll.IsRp1210A || !supportBaudOnJ1708)
				{
					defaultSettings1708 = new GenericRP1210AAdapterSettings(DefaultJ1587BusSpeed, true);
				}
				else
				{
					defaultSettings1708 = new GenericRp1210BAdapterSettings(DefaultJ1587BusSpeed, true);
				}
			}

			if (protocols!.Any(p => p is Iso15765NetworkLayer || p is Iso11898DataLinkLayer))
			{
				defaultSettingsCan = new GenericRp1210BAdapterSettings(DefaultCanBusSpeed, 16384, 16384);
			}

			StringBuilder apiMajorVersion = new StringBuilder(80);
			StringBuilder apiMinorVersion = new StringBuilder(80);
			StringBuilder dllMajorVersion = new StringBuilder(80);
			StringBuilder dllMinorVersion = new StringBuilder(80);
			rp1210Dll.ReadVersion(apiMajorVersion, apiMinorVersion, dllMajorVersion, dllMinorVersion);

			if (protocols!.Contains(EthernetProtocol.Protocol))
			{
				_ = this.EthernetAdapter; 
			}
		}

		public override int TimestampWeight => timestampWeight;

		public override string Rp1210Version => rp1210Version;

		private void ParseIniFile()
		{
			string tempStr = IniFile.GetSettingIgnoreCase(VendorInformation, "RP1210") ?? string.Empty;
			if (!string.IsNullOrEmpty(tempStr))
			{
				rp1210Version = tempStr.Trim().ToLower();
			}

			if (string.IsNullOrEmpty(IniFile.GetSettingIgnoreCase(VendorInformation, "ISO15765FormatsSupported")))
			{
				//not used
			}

			tempStr = IniFile.GetSettingIgnoreCase(VendorInformation, "J1708FormatsSupported");
			if (!string.IsNullOrEmpty(tempStr))
			{
				supportBaudOnJ1708 = tempStr.Contains('1');
			}

			tempStr = IniFile.GetSettingIgnoreCase(VendorInformation, "TimestampWeight");
			if (!string.IsNullOrEmpty(tempStr))
			{
				timestampWeight = int.Parse(tempStr);
			}

			string[] protocolIds = IniFile.GetSetting(VendorInformation, "Protocols").Split(',');
			List<IProtocol> protocolList = new List<IProtocol>();

			foreach (string protocolId in protocolIds)
			{
				string section = string.Format("ProtocolInformation{0}", protocolId);
				string protocolString = IniFile.GetSetting(section, "ProtocolString");
				string[] deviceIds = GetFromInifile(section, "Devices").Split(',');
				if (deviceIds.Contains(DeviceId.ToString()))
				{
					if (protocolString.Equals("J1708", StringComparison.OrdinalIgnoreCase))
					{
						protocolList.Add(SaeJ1587.Protocol);
					}

					else if (protocolString.Equals("ISO15765", StringComparison.OrdinalIgnoreCase))
					{
						protocolList.Add(Iso15765NetworkLayer.Protocol);
					}
					else if (protocolString.Equals("CAN", StringComparison.OrdinalIgnoreCase))
					{
						protocolList.Add(Iso11898DataLinkLayer.Protocol);
					}
					else if (protocolString.Equals("J1939", StringComparison.OrdinalIgnoreCase))
					{
						protocolList.Add(SaeJ1939.Protocol);
					}
					else if (protocolString.Equals("ETH", StringComparison.OrdinalIgnoreCase))
					{
						protocolList.Add(Iso13400NetworkLayer.Protocol);
						protocolList.Add(EthernetProtocol.Protocol);
					}
				}
			}

			protocols = protocolList.ToArray();
		}

		public override IProtocol[] Protocols => protocols!;

		private Rp1210AdapterSettingsBase? GetDefaultGenericAdapterSettings(IProtocol protocol)
		{
			if (protocol is SaeJ1587)
			{
				return defaultSettings1708!;
			}
			else if (protocol is Iso15765NetworkLayer || protocol is Iso11898DataLinkLayer)
			{
				return defaultSettingsCan!;
			}

			return null;
		}

		public override IAdapterSettings? GetDefaultAdapterSettings(IProtocol protocol)
		{
			if(ForwardToNic(protocol))
			{
				if(EthernetAdapter == null)
				{
					throw new NotSupportedException($"Error getting Adapter Settings: {protocol.Name} is not support on {ToString()}");
				}
				return EthernetAdapter.GetDefaultAdapterSettings(protocol).Clone() as IAdapterSettings;
			}

			return GetDefaultGenericAdapterSettings(protocol);
		}

		public override ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
		{
			if (ForwardToNic(protocol))
			{
				if(EthernetAdapter == null)
				{
					throw new NotSupportedException($"Error getting Communication Settings: {protocol.Name} is not support on {ToString()}");
				}

				return EthernetAdapter.GetDefaultCommunicationSettings(protocol);
			}

			return base.GetDefaultCommunicationSettings(protocol);
		}

		public IConnection Connect(IProtocol protocol)
		{
			var settings = new ConnectionSettings(GetDefaultAdapterSettings(protocol), GetDefaultCommunicationSettings(protocol));

			return Connect(settings);
		}

		public IConnection Connect(IProtocol protocol, IAdapterSettings settings)
		{
			var commSettings = GetDefaultCommunicationSettings(protocol);
			var connectionSettings = new ConnectionSettings(settings, commSettings);

			return Connect(connectionSettings);
		}

		public IConnection Connect(ICommunicationSettings commSettings)
		{
			var settings = new ConnectionSettings(GetDefaultAdapterSettings(commSettings.AdapterProtocol), commSettings);

			return Connect(settings);
		}

		public IConnection Connect(IConnectionSettings settings)
		{
			if (ForwardToNic(settings.CommunicationSettings.AdapterProtocol))
			{
				if (EthernetAdapter != null)
				{
					return EthernetAdapter.Connect(settings);
				}
				else
				{
					throw new InvalidOperationException($"Not possible to set up Ethernet connection on {ToString()}");
				}
			}
			else
			{
				return base.Connect(settings);
			}
		}

		public void Disconnect(IConnection connection)
		{
			if (ForwardToNic(connection.Protocol))
			{
				if (EthernetAdapter == null)
				{
					throw new InvalidOperationException("Unable to close connection");
				}

				EthernetAdapter.Disconnect(connection);
			}
			else 
			{
				base.Disconnect(connection);
			}
		}

		private static bool ForwardToNic(IProtocol protocol)
		{
			return ((protocol is Iso13400NetworkLayer) ||
				   (protocol is Iso13400UdpIPv4) ||
				   (protocol is Iso13400UdpIPv6) ||
				   (protocol is EthernetProtocol));
		}

		public IHardwareStatus? GetHardwareStatus(IConnection connection)
		{
			if (ForwardToNic(connection.Protocol))
			{
				return EthernetAdapter.GetHardwareStatus(connection);
			}

			var info = connection.Info;
			Check.NotNull.Require(log, connection.Info, "connection.Info");
			var carrier = info.Carrier as IRp1210Connection;
			Check.NotNull.Require(log, connection.Info.Carrier, "connection.Info");

			var status = carrier.GetHardwareStatus(out var clientInfo, 0);
			if (status != (short)ErrorCodes.NO_ERROR)
			{
				throw log.Error(new Rp1210Exception(Rp1210Function.GetHardwareStatus, status, carrier, this));
			}

			return new Rp1210HardwareStatus(clientInfo);
		}

		public override IRp1210Connection ClientConnect(short deviceId, string protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs)
		{
			var ex = this.TryClientConnect(deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, out var connection);
			if (ex != null)
			{
				throw log.Error(ex);
			}

			return connection;
		}

		internal override Exception? TryClientConnect(short deviceId, string protocol,
													  int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs,
													  out IRp1210Connection connection)
		{
			connection = null;
			using (log.privateLog.TraceMethod("ClientConnect"))
			{
				log.privateLog.Debug("DeviceId: {0}, Protocol: {1}", deviceId, protocol);

				Int16 status = rp1210Dll!.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, 27015);

				if (status < MinValidId || status > MaxValidId)
				{
					GetErrorMsg(status, out string detailedMessage);
					return new Rp1210Exception(Rp1210Function.ClientConnect, status, this, detailedMessage);
				}

				connection = new GenericRp1210Carrier(status, this, rp1210Dll!);
			}
			return null;
		}

		internal override Exception? TryPingAdapter(short deviceId, string protocol,
													  int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs)
		{

			short status = rp1210Dll!.ClientConnect(0, deviceId, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs, 27015);

			if (status < MinValidId || status > MaxValidId)
			{
				GetErrorMsg(status, out string detailedMessage);
				return new Rp1210Exception(Rp1210Function.ClientConnect, status, this, detailedMessage);
			}
			rp1210Dll.ClientDisconnect(status);
			return null;
		}

		public override void ReadVersion(out string dllMajorVersion, out string dllMinorVersion, out string apiMajorVersion, out string apiMinorVersion)
		{
			var dllMaj = new StringBuilder(2);
			var dllMin = new StringBuilder(2);
			var apiMaj = new StringBuilder(2);
			var apiMin = new StringBuilder(2);


			rp1210Dll!.ReadVersion(dllMaj, dllMin, apiMaj, apiMin);
			dllMajorVersion = dllMaj.ToString();
			dllMinorVersion = dllMin.ToString();
			apiMajorVersion = apiMaj.ToString();
			apiMinorVersion = apiMin.ToString();
		}

		public override short GetErrorMsg(Int16 errorCode, out string description)
		{
			var errorString = new StringBuilder(80);
			Int16 status = rp1210Dll!.GetErrorMsg(errorCode, errorString);
			if (status == (short)ErrorCodes.NO_ERROR)
			{
				description = errorString.ToString();
			}
			else
			{
				description = string.Empty;
			}

			return status;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (ethernetAdapter != null)
				{
					ethernetAdapter.Dispose();
					ethernetAdapter = null;
				}
				if (rp1210Dll != null)
				{
					rp1210Dll.Dispose();
					rp1210Dll = null;
				}
			}
		}

		~GenericRp1210Adapter()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public string GetFirmwareVersion(IConnection connection)
		{
			if (connection.Adapter.Equals(this))
			{
				var apiVersionInfo = new StringBuilder();
				var dllVersionInfo = new StringBuilder();
				var fwVersionInfo = new StringBuilder();
				rp1210Dll!.ReadDetailedVersion(((GenericRp1210Carrier)(connection.Info.Carrier)).ClientId, apiVersionInfo, dllVersionInfo, fwVersionInfo);
				return fwVersionInfo.ToString();
			}
			else
			{
				throw log.Error(new ArgumentException("The connection is connected on another adapter."));
			}
		}

		public string GetDllFileVersion(IConnection connection)
		{
			if (connection.Adapter.Equals(this))
			{
				var apiVersionInfo = new StringBuilder();
				var dllVersionInfo = new StringBuilder();
				var fwVersionInfo = new StringBuilder();
				rp1210Dll!.ReadDetailedVersion(((GenericRp1210Carrier)(connection.Info.Carrier)).ClientId, apiVersionInfo, dllVersionInfo, fwVersionInfo);
				return dllVersionInfo.ToString();
			}
			else
			{
				throw log.Error(new ArgumentException("The connection is connected on another adapter."));
			}
		}

		EthernetAdapter EthernetAdapter => GetEthernetAdapter();
		
		private EthernetAdapter GetEthernetAdapter()
		{
			return this.ethernetAdapter ?? (this.ethernetAdapter = new EthernetAdapter(this));
		}

		internal void SetEthernetAdapter(EthernetAdapter adapter) 
		{
			this.ethernetAdapter = adapter;
		}

		public bool IsDoipEntity => EthernetAdapter.IsDoipEntity;

		public NetworkInterface NetworkInterface => EthernetAdapter.NetworkInterface;

		public IConnection StartUdpListener(IpVersion ipVersion) =>
			EthernetAdapter.StartUdpListener(ipVersion);

		public void CloseUdp() =>
			EthernetAdapter.CloseUdp();

		public void CloseUdp(IpVersion ipVersion) =>
			EthernetAdapter.CloseUdp(ipVersion);

		public void RequestEntityStatus(IPAddress ipAddress) =>
			EthernetAdapter.RequestEntityStatus(ipAddress);

		public void RequestPowerMode(IPAddress ipAddress) =>
			EthernetAdapter.RequestPowerMode(ipAddress);

		public void RequestVehicleIdentificationWithEid(IpVersion ipVersion, byte[] eid) =>
			EthernetAdapter.RequestVehicleIdentificationWithEid(ipVersion, eid);

		public void RequestVehicleIdentificationWithVin(IpVersion ipVersion, string vin) =>
			EthernetAdapter.RequestVehicleIdentificationWithVin(ipVersion, vin);

		public void RequestVehicleIdentification(IpVersion ipVersion) =>
			EthernetAdapter.RequestVehicleIdentification(ipVersion);

		public void RequestVehicleIdentification(IPAddress ipAddress) =>
			EthernetAdapter.RequestVehicleIdentification(ipAddress);

		public event UdpReceiveHandler UdpReceived
		{
			add => EthernetAdapter.UdpReceived += value;
			remove => EthernetAdapter.UdpReceived -= value;
		}

		public string ToString(IpVersion ipVersion) =>
			base.ToString() + "/" + this.EthernetAdapter.OriginalToString(ipVersion);

		public DoipConfiguration GetDoipConfiguration() =>
			EthernetAdapter.GetDoipConfiguration();

		public DoipConfiguration GetDoipConfiguration(IConnection connection) =>
			EthernetAdapter.GetDoipConfiguration(connection);

		public void SetDoipConfiguration(DoipConfiguration configuration) =>
			EthernetAdapter.SetDoipConfiguration(configuration);

		public void SetDoipConfiguration(IConnection connection, DoipConfiguration configuration) =>
			EthernetAdapter.SetDoipConfiguration(connection, configuration);

		public ActivationLineState GetActivationLine() =>
			EthernetAdapter.GetActivationLine();

		public ActivationLineState GetActivationLine(IConnection connection) =>
			EthernetAdapter.GetActivationLine(connection);

		public void SetActivationLine(ActivationLineState state) =>
			EthernetAdapter.SetActivationLine(state);

		public void SetActivationLine(IConnection connection, ActivationLineState state) =>
			EthernetAdapter.SetActivationLine(connection, state);

		public IPAddress GetIpAddress() =>
			EthernetAdapter.GetIpAddress();

		public IPAddress GetIpAddress(IConnection connection) =>
			EthernetAdapter.GetIpAddress(connection);

		public void SetIpAddress(IPAddress ipAddress) =>
			EthernetAdapter.SetIpAddress(ipAddress);

		public void SetIpAddress(IConnection connection, IPAddress ipAddress) =>
			EthernetAdapter.SetIpAddress(connection, ipAddress);
	}
}
