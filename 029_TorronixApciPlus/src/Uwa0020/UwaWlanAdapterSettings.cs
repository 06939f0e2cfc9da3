/*
 * Holds WLAN settings for the UWA adapter on top of UwaSettings and turns them into RP1210 connect
 * parameters. The two plain constructors preload the WLAN fields from the DeviceParams entry of
 * v3puwa32.ini in the Windows directory and fall back to empty values on any failure. The explicit
 * constructors validate their arguments instead. GetRp1210ConnectParameters appends whichever WLAN
 * fields are set to the base list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Uwa0020
{
    public class UwaWlanAdapterSettings : UwaSettings
    {
        /// <summary>
        /// These limits are enforced only by CheckThatPropertiesAreCorrect: lengths are in
        /// characters and the channel must be 1 to 11.
        /// </summary>
        internal const uint MaxSsidSize = 32;
        internal const uint MaxNicSize = 64;
        internal const byte MaxHostAdhocRadioChannel = 11;
        internal const byte MinHostAdhocRadioChannel = 1;
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(UwaWlanAdapterSettings)));

        /// <summary>
        /// None means no mode is set, so GetWlanSettings then sends no WLAN_ComMode parameter.
        /// </summary>
        public enum CommunicationMode
        {
            None,
            Adhoc,
            Infrastructure
        };

        /// <summary>
        /// Unlike the explicit constructors, this one does no validation, so its WLAN fields may be
        /// null or zero.
        /// </summary>
        public UwaWlanAdapterSettings(uint busSpeed, bool setAllFiltersToPass) : base(busSpeed, setAllFiltersToPass)
        {
            GetGetfaultWlanSettingsFromV3Puwa32Ini();
        }

        public UwaWlanAdapterSettings(uint busSpeed, int txBuffer, int rxBuffer, byte iso15765RecErrorConcept)
            : base(busSpeed, txBuffer, rxBuffer, iso15765RecErrorConcept)
        {
            GetGetfaultWlanSettingsFromV3Puwa32Ini();
        }

        /// <summary>
        /// Reads DeviceParams as comma-separated key=value pairs and sets each property from its
        /// key, or to an empty default if the key is absent. For example,
        /// WLAN_ComMode=Adhoc,WLAN_SSID="Shop" gives ComMode Adhoc and Ssid Shop, with everything
        /// else empty.
        /// </summary>
        private void GetGetfaultWlanSettingsFromV3Puwa32Ini()
        {
            try
            {
                var iniFileParser = new IniFileParser($@"{Environment.ExpandEnvironmentVariables(@"%WinDir%")}\v3puwa32.ini");
                // Keys are not trimmed, so a space after a comma makes that key miss its lookup.
                // An entry without '=' or a repeated key throws, and any text after a second '='
                // is dropped.
                var devicePars = iniFileParser.GetSetting("DeviceInformation32", "DeviceParams").Split(',').ToDictionary(k => k.Split('=')[0], v => v.Split('=')[1]);

                ComMode = devicePars.TryGetValue("WLAN_ComMode", out var wlanComMode) ? ToComMode(wlanComMode) : CommunicationMode.None;
                Ssid = devicePars.TryGetValue("WLAN_SSID", out var wlanSsid) ? wlanSsid.Trim('"') : null;
                AdapterIP = devicePars.TryGetValue("WLAN_AdapterIP", out var wlanAdapterIp) ? GetIpFromString(wlanAdapterIp) : null;
                HostIP = devicePars.TryGetValue("WLAN_HostIP", out var wlanHostIp) ? GetIpFromString(wlanHostIp) : null;
                HostMask = devicePars.TryGetValue("WLAN_HostMask", out var wlanHostMask) ? GetIpFromString(wlanHostMask) : null;
                // byte.Parse throws on text that is not a number from 0 to 255, which sends
                // control to the catch.
                HostAdhocRadioChannel = devicePars.TryGetValue("HostAdhocRadioChannel", out var sHostAdhocRadioChannel) ? byte.Parse(sHostAdhocRadioChannel) : (byte)0;
                // The ini file stores the NIC name in double quotes; they are stripped here and added
                // back in GetWlanSettings.
                NicName = devicePars.TryGetValue("WLAN_NICName", out var wlanNicName) ? wlanNicName.Trim('"') : null;
            }
            catch (Exception)
            {
                // Every property is cleared, including ones assigned before the failure, so a
                // partly read file never leaves mixed settings.
                ComMode = CommunicationMode.None;
                Ssid = null;
                AdapterIP = null;
                HostIP = null;
                HostMask = null;
                HostAdhocRadioChannel = 0;
                NicName = null;
            }
        }

        /// <summary>
        /// Text that is not a valid IPv4 or IPv6 address yields null, so a bad address is treated
        /// like a missing one.
        /// </summary>
        private IPAddress GetIpFromString(string s)
        {
            if (IPAddress.TryParse(s, out IPAddress i)) return i;
            return null;
        }

        /// <summary>
        /// The match is exact and case-sensitive, so any other text, such as "adhoc", yields None.
        /// </summary>
        private CommunicationMode ToComMode(string s)
        {
            if (s.Equals("Adhoc")) return CommunicationMode.Adhoc;
            if (s.Equals("Infrastructure")) return CommunicationMode.Infrastructure;
            return CommunicationMode.None;
        }

        /// <summary>
        /// Validation runs before any property is assigned; comMode itself is not checked.
        /// </summary>
        public UwaWlanAdapterSettings(CommunicationMode comMode, string ssid, IPAddress adapterIp, IPAddress hostIp, IPAddress hostMask, byte hostAdhocRadioChannel, string nicName, uint busSpeed, bool setAllFiltersToPass)
            : base(busSpeed, setAllFiltersToPass)
        {
            CheckThatPropertiesAreCorrect(ssid, adapterIp, hostIp, hostMask, hostAdhocRadioChannel, nicName);

            ComMode = comMode;
            Ssid = ssid;
            AdapterIP = adapterIp;
            HostIP = hostIp;
            HostMask = hostMask;
            HostAdhocRadioChannel = hostAdhocRadioChannel;
            NicName = nicName;
        }

        public UwaWlanAdapterSettings(CommunicationMode comMode, string ssid, IPAddress adapterIp, IPAddress hostIp, IPAddress hostMask, byte hostAdhocRadioChannel, string nicName, uint busSpeed,
                                      int txBuffer, int rxBuffer, byte iso15765RecErrorConcept)
            : base(busSpeed, txBuffer, rxBuffer, iso15765RecErrorConcept)
        {
            CheckThatPropertiesAreCorrect(ssid, adapterIp, hostIp, hostMask, hostAdhocRadioChannel, nicName);

            ComMode = comMode;
            Ssid = ssid;
            AdapterIP = adapterIp;
            HostIP = hostIp;
            HostMask = hostMask;
            HostAdhocRadioChannel = hostAdhocRadioChannel;
            NicName = nicName;
        }

        /// <summary>
        /// The IPAddress objects are shared with the source rather than duplicated.
        /// </summary>
        private UwaWlanAdapterSettings(UwaWlanAdapterSettings other)
            : base(other)
        {
            ComMode = other.ComMode;
            Ssid = other.Ssid;
            AdapterIP = other.AdapterIP;
            HostIP = other.HostIP;
            HostMask = other.HostMask;
            HostAdhocRadioChannel = other.HostAdhocRadioChannel;
            NicName = other.NicName;
        }

        /// <summary>
        /// This supplies fixed base values: busSpeed 500000, tx and rx buffers 16384, and
        /// iso15765RecErrorConcept 1.
        /// </summary>
        public UwaWlanAdapterSettings(CommunicationMode communicationMode, string ssid, IPAddress adapterIp, IPAddress hostIp, IPAddress hostMask, byte hostAdhocRadioChannel, string nicName) :
            this(communicationMode, ssid, adapterIp, hostIp, hostMask, hostAdhocRadioChannel, nicName, 500000, 16384, 16384, 1)
        { }

        /// <summary>
        /// Requires a non-null SSID of at most 32 characters, non-null addresses, a channel from 1
        /// to 11, and a non-null NIC name of at most 64 characters. Each null check precedes the
        /// Count() length check on the same string.
        /// </summary>
        private void CheckThatPropertiesAreCorrect(string ssid, IPAddress adapterIp, IPAddress hostIp, IPAddress hostMask, byte hostAdhocRadioChannel, string nicName)
        {
            Check.NotNull.Require(log, ssid, nameof(ssid));
            Check.InRange.Require(log, ssid.Count() <= MaxSsidSize, nameof(ssid), ssid, $"Max length is {MaxSsidSize}.");

            Check.NotNull.Require(log, adapterIp, nameof(adapterIp));
            Check.NotNull.Require(log, hostIp, nameof(hostIp));
            Check.NotNull.Require(log, hostMask, nameof(hostMask));

            Check.InRange.Require(log, hostAdhocRadioChannel >= MinHostAdhocRadioChannel && hostAdhocRadioChannel <= MaxHostAdhocRadioChannel,
                                  nameof(hostAdhocRadioChannel), hostAdhocRadioChannel, $"Valid range {MinHostAdhocRadioChannel}-{MaxHostAdhocRadioChannel}.");

            Check.NotNull.Require(log, nicName, nameof(nicName));
            Check.InRange.Require(log, nicName.Count() <= MaxNicSize, nameof(nicName), nicName, $"Max length is {MaxNicSize}.");
        }

        /// <summary>
        /// The setters do no validation, so later assignments can break the limits checked in the
        /// constructors.
        /// </summary>
        public CommunicationMode ComMode { get; set; }
        public string Ssid { get; set; }
        public IPAddress AdapterIP { get; set; }
        public IPAddress HostIP { get; set; }
        public IPAddress HostMask { get; set; }
        public byte HostAdhocRadioChannel { get; set; }
        public string NicName { get; set; }

        public override IAdapterSettings Clone() => new UwaWlanAdapterSettings(this);
        public override string Name => "UWA WLAN Adapter Settings";

        internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol)
        {
            var list = base.GetRp1210ConnectParameters(protocol);
            list.AddRange(GetWlanSettings());
            return list;
        }

        /// <summary>
        /// Emits only fields holding a value: a mode other than None, non-null references, and a
        /// non-zero channel. SSID and NIC name are quoted again. For example, Adhoc mode, SSID Shop
        /// and channel 6 give WLAN_ComMode=Adhoc, WLAN_SSID="Shop" and HostAdhocRadioChannel=6.
        /// </summary>
        internal List<Rp1210ConnectParameter> GetWlanSettings()
        {
            var list = new List<Rp1210ConnectParameter>();
            if (ComMode != CommunicationMode.None) list.Add(new Rp1210ConnectParameter("WLAN_ComMode", ComMode.ToString()));
            if (AdapterIP != null) list.Add(new Rp1210ConnectParameter("WLAN_AdapterIP", AdapterIP.ToString()));
            if (Ssid != null) list.Add(new Rp1210ConnectParameter("WLAN_SSID", "\"" + Ssid + "\""));
            if (HostIP != null) list.Add(new Rp1210ConnectParameter("WLAN_HostIP", HostIP.ToString()));
            if (HostMask != null) list.Add(new Rp1210ConnectParameter("WLAN_HostMask", HostMask.ToString()));
            if (HostAdhocRadioChannel != 0) list.Add(new Rp1210ConnectParameter("HostAdhocRadioChannel", HostAdhocRadioChannel.ToString()));
            if (NicName != null) list.Add(new Rp1210ConnectParameter("WLAN_NICName", "\"" + NicName + "\""));
            return list;
        }
    }
}
