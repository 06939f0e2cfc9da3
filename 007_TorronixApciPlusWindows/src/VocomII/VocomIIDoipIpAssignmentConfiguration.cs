/*
 * Holds the IP assignment settings of the Vocom II DoIP interface and converts them to and from
 * newline-separated key=value text in Latin-1. ToString writes all eight keys in a fixed order and
 * GetBytes encodes that text, while the byte constructor reads it back, so serializing and parsing
 * form a round trip. Same compares two configurations by that text rather than field by field.
 */
using System;
using System.Text;
using SI = System.Net.IPAddress;

namespace Torronix.ApciPlus.Windows.VocomII
{
    public class VocomIIDoipIpAssignmentConfiguration {

        public bool DynamicIp { get; set; }
        public bool APIPA { get; set; }
        public bool DHCPServer { get; set; }
        public SI? StaticIp { get; set; }
        public SI? StaticSubnetMask { get; set; }
        public SI? DhcpRangeBegin { get; set; }
        public SI? DhcpRangeEnd { get; set; }
        public int LeaseTime { get; set; }

        /// <summary>
        /// The plain constructor turns APIPA on, leaves the DHCP server and dynamic IP off, sets no
        /// addresses and uses a lease time of 60.
        /// </summary>
        public VocomIIDoipIpAssignmentConfiguration() {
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
        /// Each read builds a new instance, so callers can change it without affecting later reads.
        /// It enables the DHCP server with a fixed static address, subnet mask and lease range.
        /// </summary>
        public static VocomIIDoipIpAssignmentConfiguration DefaultConfig { 
            get {
                return new VocomIIDoipIpAssignmentConfiguration {
                    DynamicIp = false,
                    APIPA = false,
                    DHCPServer = true,
                    StaticIp = SI.Parse("192.168.99.1"),
                    StaticSubnetMask = SI.Parse("255.255.255.0"),
                    DhcpRangeBegin = SI.Parse("192.168.99.2"),
                    DhcpRangeEnd = SI.Parse("192.168.99.201"),
                    LeaseTime = 60
                };
            }
        }

        /// <summary>
        /// Does not chain to the plain constructor, so a key absent from the text leaves its field
        /// at false, null or 0; only an address that fails to parse falls back to the DefaultConfig
        /// value.
        /// </summary>
        public VocomIIDoipIpAssignmentConfiguration(byte[] bytes) {
            var defaults = DefaultConfig;
            var lines = Encoding.Latin1.GetString(bytes).Split('\n');
            foreach(var line in lines)
            {
                var keyValue = line.Split('=');
                // Lines without exactly one '=' are skipped, as are unknown keys; Trim also strips
                // a trailing carriage return, so CRLF text parses.
                if(keyValue.Length == 2)
                {
                    SI? address = null;
                    switch (keyValue[0].Trim())
                    {
                        case "DYN_IP":
                            // Only the value 1 sets a flag; any other text, including "true",
                            // clears it.
                            DynamicIp = keyValue[1].Trim() == "1";
                            break;
                        case "APIPA":
                            APIPA = keyValue[1].Trim() == "1";
                            break;
                        case "DHCP":
                            DHCPServer = keyValue[1].Trim() == "1";
                            break;
                        case "STATIC_IP":
                            address = ParseIpAddress(keyValue[1].Trim());
                            StaticIp = address ?? defaults.StaticIp;
                            break;
                        case "STATIC_SUBNET_MASK":
                            address = ParseIpAddress(keyValue[1].Trim());
                            StaticSubnetMask = address ?? defaults.StaticSubnetMask;
                            break;
                        case "DHCP_RANGE_BEGIN":
                            address = ParseIpAddress(keyValue[1].Trim());
                            DhcpRangeBegin = address ?? defaults.DhcpRangeBegin;
                            break;
                        case "DHCP_RANGE_END":
                            address = ParseIpAddress(keyValue[1].Trim());
                            DhcpRangeEnd = address ?? defaults.DhcpRangeEnd;
                            break;
                        case "LEASE_TIME":
                            // int.Parse throws FormatException on a non-numeric lease time, which
                            // ends the whole parse.
                            LeaseTime = int.Parse(keyValue[1].Trim());
                            break; 
                        default:
                            break;
                    }
                }
            }
        }

        private static SI? ParseIpAddress(string s) {
            if(SI.TryParse(s, out var address))
            {
                return address;
            }
            return null;
        }

        public override string ToString()
        {
            // A null address formats as an empty value, e.g. "STATIC_IP=", which the byte
            // constructor then replaces with the DefaultConfig address.
            return string.Format("DYN_IP={0}\nAPIPA={1}\nDHCP={2}\nSTATIC_IP={3}\nSTATIC_SUBNET_MASK={4}\nDHCP_RANGE_BEGIN={5}\nDHCP_RANGE_END={6}\nLEASE_TIME={7}", 
                DynamicIp?"1":"0",
                APIPA ? "1" : "0",
                DHCPServer ? "1" : "0",
                StaticIp,
                StaticSubnetMask,
                DhcpRangeBegin,
                DhcpRangeEnd,
                LeaseTime.ToString()
                );
        }

        public bool Same(VocomIIDoipIpAssignmentConfiguration other) {
            if(object.ReferenceEquals(this, other)) { 
                return true;
            }
            // Because the serialized text is compared, two configurations match when all eight
            // values print identically.
            var otherText = other.ToString();
            var thisText = ToString();
            return otherText.Equals(thisText);
        }

        internal byte[] GetBytes() {
            return Encoding.Latin1.GetBytes(this.ToString());
        }
    }
}
