/*
 * Holds the adapter's IP assignment settings: dynamic IP, APIPA, DHCP server mode, static address
 * and mask, DHCP range and lease time. The text form is one KEY=value line per setting, joined by
 * '\n'. ToString and GetBytes produce it, the byte constructor parses it, and Same compares two
 * configurations through it. DefaultConfig supplies a DHCP-server setup on 192.168.99.x that also
 * serves as the fallback for unparsable addresses.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public class Vocom2V3DoipIpAssignmentConfiguration {

        public bool DynamicIp { get; set; }
        public bool APIPA { get; set; }
        public bool DHCPServer { get; set; }
        public System.Net.IPAddress StaticIp { get; set; }
        public System.Net.IPAddress StaticSubnetMask { get; set; }
        public System.Net.IPAddress DhcpRangeBegin { get; set; }
        public System.Net.IPAddress DhcpRangeEnd { get; set; }
        public int LeaseTime { get; set; }

        /// <summary>
        /// Gives APIPA on, the DHCP server off and no addresses. This differs from DefaultConfig,
        /// which enables the DHCP server with fixed addresses.
        /// </summary>
        public Vocom2V3DoipIpAssignmentConfiguration() {
            DynamicIp = false;
            APIPA = true;
            DHCPServer = false;
            StaticIp = null;
            StaticSubnetMask = null;
            DhcpRangeBegin = null;
            DhcpRangeEnd = null;
            LeaseTime = 60;
        }

        /// <summary>
        /// Builds a new instance on every get, so callers can change the result without affecting
        /// later reads.
        /// </summary>
        public static Vocom2V3DoipIpAssignmentConfiguration DefaultConfig {
            get {
                return new Vocom2V3DoipIpAssignmentConfiguration {
                    DynamicIp = false,
                    APIPA = false,
                    DHCPServer = true,
                    StaticIp = System.Net.IPAddress.Parse("192.168.99.1"),
                    StaticSubnetMask = System.Net.IPAddress.Parse("255.255.255.0"),
                    DhcpRangeBegin = System.Net.IPAddress.Parse("192.168.99.2"),
                    DhcpRangeEnd = System.Net.IPAddress.Parse("192.168.99.201"),
                    LeaseTime = 60
                };
            }
        }

        /// <summary>
        /// Parse the received byte string to create the config
        /// </summary>
        /// <param name="bytes">format: DYN_IP=1 APIPA=1</param>
        public Vocom2V3DoipIpAssignmentConfiguration(byte[] bytes) {
            // Used only as the fallback for address values that fail to parse. The byte
            // constructor does not chain to the parameterless one, so keys absent from the input
            // keep C# defaults: false, null and a LeaseTime of 0. For example, "DYN_IP=1\nAPIPA=1"
            // gives DHCPServer false, all addresses null and LeaseTime 0.
            var defaultConfig = DefaultConfig;
            // Latin1 maps one byte to one char. Keys and values are trimmed, so a '\r' before each
            // '\n' is tolerated.
            var lines = Encoding.Latin1.GetString(bytes).Split('\n');
            foreach (var setting in lines) {
                var pair = setting.Split('=');
                // Skips any line without exactly one '=': blank lines, "APIPA" alone or "A=B=C".
                if (pair.Length != 2)
                    continue;

                System.Net.IPAddress address = null;
                // Unknown keys are ignored, and a repeated key leaves the last value.
                switch (pair[0].Trim()) {
                    case "DYN_IP":
                        // Only the exact text "1" means true; "true" or "yes" give false.
                        DynamicIp = pair[1].Trim() == "1";
                        break;
                    case "APIPA":
                        APIPA = pair[1].Trim() == "1";
                        break;
                    case "DHCP":
                        DHCPServer = pair[1].Trim() == "1";
                        break;
                    case "STATIC_IP":
                        address = ParseIpAddress(pair[1].Trim());
                        // Unparsable text falls back to the default, so "abc" gives 192.168.99.1.
                        StaticIp = address ?? defaultConfig.StaticIp;
                        break;
                    case "STATIC_SUBNET_MASK":
                        address = ParseIpAddress(pair[1].Trim());
                        StaticSubnetMask = address ?? defaultConfig.StaticSubnetMask;
                        break;
                    case "DHCP_RANGE_BEGIN":
                        address = ParseIpAddress(pair[1].Trim());
                        DhcpRangeBegin = address ?? defaultConfig.DhcpRangeBegin;
                        break;
                    case "DHCP_RANGE_END":
                        address = ParseIpAddress(pair[1].Trim());
                        DhcpRangeEnd = address ?? defaultConfig.DhcpRangeEnd;
                        break;
                    case "LEASE_TIME":
                        // Int32.Parse throws FormatException or OverflowException for bad text;
                        // there is no fallback here, unlike the address fields.
                        LeaseTime = Int32.Parse(pair[1].Trim());
                        break;
                }
            } // foreach
        }

        private static System.Net.IPAddress ParseIpAddress(string s) {
            System.Net.IPAddress ip;
            // Returns null for text that is not an IP address, which signals the caller to use the
            // default.
            return System.Net.IPAddress.TryParse(s, out ip) ? ip : null;
        }

        /// <summary>
        /// Create the string for setting the ip address
        /// string must have format. Below is an example of how the config can bit configured
        /// DYN_IP=1 
        /// APIPA=1
        /// DHCP=1
        /// STATIC_IP=192.168.99.1
        /// STATIC_SUBNET_MASK=255.255.255.0
        /// DHCP_RANGE_BEGIN=192.168.99.2
        /// DHCP_RANGE_END=192.168.99.201
        /// LEASE_TIME=60
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Uses the same keys the byte constructor reads, with no trailing newline. A null
            // address prints as empty text after '=', and parsing that back yields the default
            // address. A config with a null StaticIp therefore round-trips to 192.168.99.1.
            return string.Format(
                "DYN_IP={0}\n" +
                "APIPA={1}\n" +
                "DHCP={2}\n" +
                "STATIC_IP={3}\n" +
                "STATIC_SUBNET_MASK={4}\n" +
                "DHCP_RANGE_BEGIN={5}\n" +
                "DHCP_RANGE_END={6}\n" +
                "LEASE_TIME={7}", 
                DynamicIp ? "1":"0",
                APIPA ? "1":"0",
                DHCPServer ? "1":"0",
                StaticIp,
                StaticSubnetMask,
                DhcpRangeBegin,
                DhcpRangeEnd,
                LeaseTime.ToString());
        }

        /// <summary>
        /// Check so that the supplied configuration is equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Same(Vocom2V3DoipIpAssignmentConfiguration other) {
            // A reference match returns true at once; otherwise the comparison is on serialized
            // text, so every field must render the same. other must not be null.
            if (this == other) return true;
            return other.ToString().Equals(this.ToString());
        }

        /// <summary>
        /// Returns the byte representation of this Ip configuration
        /// </summary>
        /// <returns></returns>
        internal byte[] GetBytes() {
            // Latin1 matches the encoding the byte constructor decodes, so the output parses back
            // into an equal configuration.
            return Encoding.Latin1.GetBytes(ToString());
        }
    }
}
