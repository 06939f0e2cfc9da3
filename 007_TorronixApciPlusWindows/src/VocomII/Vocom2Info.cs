/*
 * Presents one discovered Vocom II device, read from a MULTICAST record, as typed properties and
 * builds a Vocom2 adapter for it. The variant number maps to an adapter type, and the enable
 * fields count as on when positive.
 */
using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Windows.VocomII.LocateDllApi;

using static Torronix.ApciPlus.Windows.VocomII.LocateDllApi.Structures;

namespace Torronix.ApciPlus.Windows.VocomII {
    public class Vocom2Info {
        public string DeviceName => Info.DeviceName;
        public string SerialNumber => Info.serialNummber;
        public AdapterType AdpterType => Info.DeviceVariant switch {
            1 => AdapterType.Vocom2Variant1,
            2 => AdapterType.Vocom2Variant2,
            3 => AdapterType.Vocom2Variant3,
            _ => AdapterType.NotDetermined
        };
        public string DeviceStatus => Info.DeviceStatus;
        public bool IpV4Enabled => Info.IPv4Enable > 0;
        public string IpV4Address => Info.IPv4Address;
        public bool IpV6Enabled => Info.IPv6Enable > 0;
        public string IpV6Address => Info.IPv6Address;
        /// <summary>
        /// A USB connection is inferred from the connection type text starting with "USB", and the
        /// comparison is case-sensitive.
        /// </summary>
        public bool IsUsbConnected => Info.ConnectionType.StartsWith("USB");
        public uint? DeviceId { get; internal set; }
        internal MULTICAST Info { get; }
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public Vocom2 CreateAdapter(bool forceIpV4 = false) {
            // A known device id takes precedence over any address, so the adapter is identified by
            // id rather than by IP.
            if (DeviceId.HasValue)
            {
                var description = $"Vocom II Variant {Info.DeviceVariant} DeviceId {DeviceId.Value}";
                /*Don't use ipAddress identification that cannot adress devices behind a router!*/
                return new Vocom2(Info.specificId, description, (short)DeviceId.Value);
            } 
            else { 
                // IPv6 is chosen only when IPv6Enable is exactly 1, while IpV6Enabled accepts any
                // positive value; forceIpV4 then overrides the choice with the IPv4 address.
                string ipParameter = this.Info.IPv6Enable == 1 ? this.Info.IPv6Address : this.Info.IPv4Address;
                if(forceIpV4)
                {
                    ipParameter = this.Info.IPv4Address;
                }
                var description = $"Vocom II Variant {Info.DeviceVariant} @ {ipParameter}";
                return new Vocom2(Info.specificId, description, Vocom2.Vocom2DeviceIdentificationScheme.IpAddr, ipParameter);
            }
        }
    internal Vocom2Info(MULTICAST info) {
            this.Info = info;
        }
    }
}
