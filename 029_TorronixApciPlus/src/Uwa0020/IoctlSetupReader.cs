/*
 * Reads a device's wireless, TCP/IP, RS-232 and security settings through VocomIoctl named
 * properties and packs them into one UwaAdminSetup. ReadSetup opens the connection, calls the
 * private getters in turn and closes the connection in a finally block, so a failing read still
 * disconnects and the exception reaches the caller. Each getter turns raw values into the Uwa
 * types: text enums go through switch statements, hex strings become byte arrays and booleans
 * become flag bits. GetWlanMode and GetWepKeyBytes can also be called from other classes in the
 * assembly.
 */
using System;
using System.Globalization;

using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Uwa0020;

namespace Torronix.ApciPlus.Uwa0020
{
	internal class IoctlSetupReader
	{
		private static readonly DoubleLog log = new DoubleLog(typeof(IoctlSetupReader));
		/// <summary>
		/// Every getter reads through this one connection; only ReadSetup connects and disconnects
		/// it.
		/// </summary>
		readonly VocomIoctl Ioctl;

		public IoctlSetupReader(VocomIoctl ioctl)
		{
			this.Ioctl = ioctl;
		}

		public UwaAdminSetup ReadSetup()
		{
			UwaAdminSetup setup = new UwaAdminSetup();
			// Connect is called before the try, so a failed connect does not lead to a Disconnect
			// call.
			Ioctl.Connect();
			try
			{
				setup.nickName = GetNickname();
				setup.WLanMode = GetWlanMode();
				setup.clientId = Ioctl.GetStringPropertyValue("Customer.ClientIdentification");
				setup.password = Ioctl.GetStringPropertyValue("Wlan.Security.Password");
				setup.userName = Ioctl.GetStringPropertyValue("Wlan.Security.Username");
				setup.radioConfigAdhoc = GetRadioConfigAdhoc();
				setup.tcpipConfigAdhoc = GetTcpipConfigAdhoc();
				setup.radioConfigInfra = GetRadioConfigInfra();
				setup.tcpipConfigInfra = GetTcpipConfigInfra();
				// Unlike the WLAN groups, a failure in this group yields defaults instead of
				// ending the read.
				setup.rs232Config = GetRs232Config();
				setup.securityConfig = GetSecurityConfig();
				setup.userName = Ioctl.GetStringPropertyValue("Wlan.Security.Username");
				// Marks the filled structure as version 2; the status reader uses 1 for its own
				// structure.
				setup.structVersion = 2;
			}
			finally
			{
				Ioctl.Disconnect();
			}
			return setup;
		}

		public string GetNickname()
		{
			return Ioctl.GetStringPropertyValue("Nickname");
		}

		private UwaRs232 GetRs232Config()
		{
			UwaRs232 config = new UwaRs232();
			// Any exception in this block, including the throws for unknown stop bits or ack
			// philosophy, discards every value read so far and switches to the defaults below.
			try
			{
				config.ackInterval = (ushort)Ioctl.GetUnsigned64BitPropertyValue("Rs232.Config.AckInterval");
				config.ackPhilosophy = GetAckPhilosophy();
				config.baudRate = (uint)Ioctl.GetUnsigned64BitPropertyValue("Rs232.Config.Baudrate");
				config.flowControl = GetFlowcontrol();
				config.noOfDatabits = (byte)Ioctl.GetUnsigned64BitPropertyValue("Rs232.Config.NoOfDataBits");
				config.noOfStopbit = GetNumberOfStopBits();
				config.parity = GetParity();
			}
			catch (Exception)
			{
				// Fallback profile: 115200 baud, 8 data bits, no parity, 1 stop bit, no flow
				// control, and message-count acknowledgement with interval 0.
				config.ackInterval = 0;
				config.ackPhilosophy = UwaRs232AckPhil.RS232_ACK_ON_MSG_CNT;
				config.baudRate = 115200;
				config.flowControl = UwaRs232FlowCtrl.RS232_FLOWCTRL_NONE;
				config.noOfDatabits = 8;
				config.noOfStopbit = UwaRs232Stopbits.RS232_STOPBITS_1;
				config.parity = UwaRs232Parity.RS232_PARITY_NONE;
				config.reserved1 = 0;
			}
			return config;
		}

		private UwaRs232Parity GetParity()
		{
			String parityStr = Ioctl.GetEnumPropertyValue("Rs232.Config.Parity");
			switch (parityStr)
			{
				case "Even": return UwaRs232Parity.RS232_PARITY_EVEN;
				case "Odd": return UwaRs232Parity.RS232_PARITY_ODD;
				case "One": return UwaRs232Parity.RS232_PARITY_ONE;
				case "Zero": return UwaRs232Parity.RS232_PARITY_ZERO;
				// Any unlisted text, including "None", maps to no parity without an error.
				default: return UwaRs232Parity.RS232_PARITY_NONE;
			}
		}

		private UwaRs232Stopbits GetNumberOfStopBits()
		{
			String noOfStopbits = Ioctl.GetEnumPropertyValue("Rs232.Config.NoOfStopBits");
			switch (noOfStopbits)
			{
				case "1":
					return UwaRs232Stopbits.RS232_STOPBITS_1;
				case "1.5":
					return UwaRs232Stopbits.RS232_STOPBITS_15;
				case "2":
					return UwaRs232Stopbits.RS232_STOPBITS_2;
				default:
					// Unlike the parity and flow-control maps, which default, this throws and so
					// sends GetRs232Config into its fallback.
					throw new Exception(String.Format("Unknown number of stop bits: {0}", noOfStopbits));
			}
		}

		private UwaRs232FlowCtrl GetFlowcontrol()
		{
			String flowControl = Ioctl.GetEnumPropertyValue("Rs232.Config.FlowControl");
			switch (flowControl)
			{
				case "XON/XOFF":
					return UwaRs232FlowCtrl.RS232_FLOWCTRL_XON_XOFF;
				case "HW":
					return UwaRs232FlowCtrl.RS232_FLOWCTRL_HW;
				default:
					// Unrecognised text quietly becomes no flow control.
					return UwaRs232FlowCtrl.RS232_FLOWCTRL_NONE;
			}
		}

		private UwaRs232AckPhil GetAckPhilosophy()
		{

			String rs232AckPhil = Ioctl.GetEnumPropertyValue("Rs232.Config.AckPhilosophy");
			switch (rs232AckPhil)
			{
				case "On Message Count":
					return UwaRs232AckPhil.RS232_ACK_ON_MSG_CNT;
				case "On Time":
					return UwaRs232AckPhil.RS232_ACK_ON_TIME;
				case "On Size":
					return UwaRs232AckPhil.RS232_ACK_ON_SIZE;
				default:
					throw new Exception(String.Format("Unknown Ack Philosophy: {0}", rs232AckPhil));
			}
		}

		private UwaTcpIp GetTcpipConfigInfra()
		{
			UwaTcpIp config = new UwaTcpIp();
			// The roaming RSSI limits below come from shared Wlan.Roaming properties, so the
			// infrastructure and ad hoc configurations receive the same three values.
			config.dhcpMode = Ioctl.GetBoolPropertyValue("Wlan.TcpIp.Infrastructure.DhcpEnable");
			config.ipNumber.bytes = Ioctl.GetIpV4AddressPropertyValue("Wlan.TcpIp.Infrastructure.IpNumber").Bytes;
			config.ipSubnetMask.bytes = Ioctl.GetIpV4AddressPropertyValue("Wlan.TcpIp.Infrastructure.IpSubnetMask").Bytes;
			config.ipRouter.bytes = Ioctl.GetIpV4AddressPropertyValue("Wlan.TcpIp.Infrastructure.RouterIpNumber").Bytes;
			// The signed cast keeps negative RSSI figures, e.g. -70 stays -70.
			config.wlanScanLimit = (sbyte)Ioctl.GetSigned64BitPropertyValue("Wlan.Roaming.RssiStopScanning");
			config.wlanThresHold = (sbyte)Ioctl.GetSigned64BitPropertyValue("Wlan.Roaming.RssiStartScanning");
			config.wlanrssidLimit = (sbyte)Ioctl.GetSigned64BitPropertyValue("Wlan.Roaming.RssiMinimumGain");
			return config;
		}

		private Uwa80211Radio GetRadioConfigInfra()
		{
			Uwa80211Radio config = new Uwa80211Radio();
			config.freq = (byte)Ioctl.GetUnsigned64BitPropertyValue("Wlan.Radio.Infrastructure.Channel");
			config.macAdress.bytes = GetMac();
			// This is an exact, case-sensitive match: only "Master" gives a master node, and any
			// other text, "master" included, yields a station.
			config.nodeType = Ioctl.GetStringPropertyValue("Wlan.Radio.Infrastructure.NodeType") == "Master" ? UwaNodeType.NODE_TYPE_MASTER : UwaNodeType.NODE_TYPE_STATION;
			config.ssid = Ioctl.GetStringPropertyValue("Wlan.Radio.Infrastructure.Ssid");
			return config;
		}

		private UwaTcpIp GetTcpipConfigAdhoc()
		{
			UwaTcpIp config = new UwaTcpIp();
			config.dhcpMode = Ioctl.GetBoolPropertyValue("Wlan.TcpIp.AdHoc.DhcpEnable");
			config.ipNumber.bytes = Ioctl.GetIpV4AddressPropertyValue("Wlan.TcpIp.AdHoc.IpNumber").Bytes;
			config.ipSubnetMask.bytes = Ioctl.GetIpV4AddressPropertyValue("Wlan.TcpIp.AdHoc.IpSubnetMask").Bytes;
			config.ipRouter.bytes = Ioctl.GetIpV4AddressPropertyValue("Wlan.TcpIp.AdHoc.RouterIpNumber").Bytes;
			config.wlanScanLimit = (sbyte)Ioctl.GetSigned64BitPropertyValue("Wlan.Roaming.RssiStopScanning");
			config.wlanThresHold = (sbyte)Ioctl.GetSigned64BitPropertyValue("Wlan.Roaming.RssiStartScanning");
			config.wlanrssidLimit = (sbyte)Ioctl.GetSigned64BitPropertyValue("Wlan.Roaming.RssiMinimumGain");
			return config;
		}

		private Uwa80211Radio GetRadioConfigAdhoc()
		{
			Uwa80211Radio radio = new Uwa80211Radio();
			radio.freq = (byte)Ioctl.GetUnsigned64BitPropertyValue("Wlan.Radio.AdHoc.Channel");
			// Both radio configurations carry the same MAC, read afresh on each call.
			radio.macAdress.bytes = GetMac();
			radio.nodeType = Ioctl.GetStringPropertyValue("Wlan.Radio.AdHoc.NodeType") == "Master" ? UwaNodeType.NODE_TYPE_MASTER : UwaNodeType.NODE_TYPE_STATION;
			radio.ssid = Ioctl.GetStringPropertyValue("Wlan.Radio.AdHoc.Ssid");
			return radio;
		}

		private byte[] GetMac()
		{
			byte[] macBytes = new byte[6];
			var theMacString = Ioctl.GetStringPropertyValue("Wlan.Radio.MacAddress");
			// Expects colon-separated hex pairs, e.g. "00:1A:2B:3C:4D:5E" yields the bytes 0x00,
			// 0x1A, 0x2B, 0x3C, 0x4D, 0x5E. Fewer than six parts raises an index error, and parts
			// after the sixth are ignored.
			var splittA = theMacString.Split(':');

			for (int i = 0; i < 6; i++)
			{
				macBytes[i] = byte.Parse(splittA[i], NumberStyles.HexNumber);
			}
			return macBytes;
		}

		internal UwaWLanMode GetWlanMode()
		{
			String wlanMode = "";
			wlanMode = Ioctl.GetEnumPropertyValue("Wlan.Mode");
			// Texts are matched exactly; anything else, an empty answer included, reports WLAN as
			// disabled.
			switch (wlanMode)
			{
				case "Ad Hoc":
					return UwaWLanMode.WLAN_MODE_ADHOC;
				case "Infrastructure":
					return UwaWLanMode.WLAN_MODE_INFRA;
				case "Ad Hoc Manual":
					return UwaWLanMode.WLAN_MODE_ADHOC_MANUAL;
				default:
					return UwaWLanMode.WLAN_MODE_DISABLED;
			}
		}

		private UwaSecurity GetSecurityConfig()
		{
			UwaSecurity security = new UwaSecurity();
			// Stored as the byte 1 or 0 instead of a bool.
			security.UsePassPhraseForCert = (byte)(Ioctl.GetBoolPropertyValue("Wlan.Security.CertificatePassphraseEnable") ? 0x01 : 0x00);
			security.authMethod = GetWlanAuthMethod();
			security.CertificatePassPhrase = Ioctl.GetStringPropertyValue("Wlan.Security.CertificatePassphrase");
			security.WPAPassPhrase = Ioctl.GetStringPropertyValue("Wlan.Security.PreSharedKey");
			security.encrMethod = GetWlanEncrMethod();
			// Converts the 1-based active key number to a 0-based index, e.g. key 1 gives 0 and
			// key 4 gives 3.
			security.useWEPKeyIndex = (byte)(Ioctl.GetUnsigned64BitPropertyValue("Wlan.Security.Wep.ActiveKey") - 1);
			security.wepKey1 = GetWepKeyBytes("Wlan.Security.Wep.Key1");
			security.wepKey2 = GetWepKeyBytes("Wlan.Security.Wep.Key2");
			security.wepKey3 = GetWepKeyBytes("Wlan.Security.Wep.Key3");
			security.wepKey4 = GetWepKeyBytes("Wlan.Security.Wep.Key4");
			// 2048 is passed as a size argument; certLength copies the returned NumOfBytes next to
			// the buffer.
			var cert = Ioctl.GetByteArrayPropertyValue("Wlan.Security.Certificate", 2048);
			security.certLength = (ushort)cert.NumOfBytes;
			security.certificate.bytes = cert.bytes;
			// Key length in bits comes from Key1's hex text: two hex characters per byte and eight
			// bits per byte, e.g. 10 characters give 40 and 26 give 104. Key1 was already parsed
			// above, so an odd length has thrown before this point.
			security.keyLength = (byte)(Ioctl.GetStringPropertyValue("Wlan.Security.Wep.Key1").Length / 2 * 8);
			// Each setter changes only its own bit of the MSB byte and leaves the others as they
			// are: bit 7 is keep running, bit 6 roaming, bit 5 is set when broadcast is disabled,
			// and bit 3 is CTS-to-self. For example, starting from 0 with keep running and roaming
			// on, broadcast on and CTS off gives 0xC0.
			SetWlanFlagKeepRunning(ref security.WlanFlagsMsb);
			SetWlanFlagEnableRoaming(ref security.WlanFlagsMsb);
			SetWlanFlagDisableBroadcastMask(ref security.WlanFlagsMsb);
			SetWlanFlagCtsToSelf(ref security.WlanFlagsMsb);
			// The checksum byte is the XOR of the two flag bytes; this method never writes
			// WlanFlagsLsb, so with an LSB of 0 the checksum equals the MSB.
			security.WlanFlagsChecksum = (byte)(security.WlanFlagsMsb ^ security.WlanFlagsLsb);
			return security;
		}

		private void SetWlanFlagDisableBroadcastMask(ref byte wlanFlagsMsb)
		{
			if (Ioctl.GetBoolPropertyValue("Wlan.Broadcast.Enable"))
			{
				// The sense is inverted here: an enabled broadcast clears bit 5.
				wlanFlagsMsb &= unchecked((byte)~(1 << 5));
			}
			else
			{
				wlanFlagsMsb |= (byte)(1 << 5);
			}
		}

		private void SetWlanFlagEnableRoaming(ref byte wlanFlagsMsb)
		{
			if (Ioctl.GetBoolPropertyValue("Wlan.Roaming.Enable"))
			{
				wlanFlagsMsb |= (byte)(1 << 6);
			}
			else
			{
				wlanFlagsMsb &= unchecked((byte)~(1 << 6));
			}
		}

		private void SetWlanFlagKeepRunning(ref byte wlanFlagsMsb)
		{
			if (Ioctl.GetBoolPropertyValue("Wlan.KeepRunning"))
			{
				wlanFlagsMsb |= (byte)(1 << 7);
			}
			else
			{
				wlanFlagsMsb &= unchecked((byte)~(1 << 7));
			}
		}

		private void SetWlanFlagCtsToSelf(ref byte wlanFlagsMsb)
		{
			// A failed read of this property is swallowed, which leaves bit 3 as it was instead of
			// aborting the setup read.
			try
			{
				if (Ioctl.GetBoolPropertyValue("Wlan.Radio.CtsToSelfEnable"))
				{
					wlanFlagsMsb |= (byte)(1 << 3);
				}
				else
				{
					wlanFlagsMsb &= unchecked((byte)~(1 << 3));
				}
			}
			catch (Exception)
			{
			}
		}

		internal byte[] GetWepKeyBytes(String keyname)
		{
			String wepKey = Ioctl.GetStringPropertyValue(keyname);
			// The buffer is a fixed 16 bytes, so a key shorter than 32 hex characters is
			// zero-padded: "0A1B" gives 0x0A, 0x1B and then fourteen zero bytes. A longer key runs
			// past the buffer and raises an index error.
			byte[] bytes = new byte[16];
			if (wepKey.Length % 2 == 0)
			{
				for (int i = 0; i < wepKey.Length / 2; i++)
				{
					String byteString = wepKey.Substring(i * 2, 2);
					bytes[i] = byte.Parse(byteString, NumberStyles.HexNumber);
				}
				return bytes;
			}
			// Odd-length text throws here, and the exception propagates out of GetSecurityConfig
			// and ReadSetup.
			throw new Exception();
		}

		private UwaWlanEncr GetWlanEncrMethod()
		{
			String encrMethod = Ioctl.GetEnumPropertyValue("Wlan.Security.EncryptionMethod");
			switch (encrMethod)
			{
				case "None":
					return UwaWlanEncr.WLAN_ENCR_NONE;
				case "WEP":
					return UwaWlanEncr.WLAN_ENCR_WEP;
				case "TKIP":
					return UwaWlanEncr.WLAN_ENCR_TKIP;
				case "CCMP":
					return UwaWlanEncr.WLAN_ENCR_CCMP;
				case "TKIP CCMP":
					return UwaWlanEncr.WLAN_ENCR_TKIP_CCMP;
				default:
					// Unknown encryption text falls back to none, the same as the explicit "None".
					return UwaWlanEncr.WLAN_ENCR_NONE;
			}
		}

		private UwaWlanAuth GetWlanAuthMethod()
		{
			String authMethod = Ioctl.GetEnumPropertyValue("Wlan.Security.AuthenticationMethod");
			switch (authMethod)
			{
				case "Open":
					return UwaWlanAuth.WLAN_AUTH_OPEN;
				case "Shared":
					return UwaWlanAuth.WLAN_AUTH_SHARED;
				case "WPA":
					return UwaWlanAuth.WLAN_AUTH_WPA;
				case "WPA-PSK":
					return UwaWlanAuth.WLAN_AUTH_WPA_PSK;
				case "WPA2":
					return UwaWlanAuth.WLAN_AUTH_WPA2;
				case "WPA2-PSK":
					return UwaWlanAuth.WLAN_AUTH_WPA2_PSK;
				default:
					// Unknown authentication text falls back to open.
					return UwaWlanAuth.WLAN_AUTH_OPEN;
			}
		}
	}
}
