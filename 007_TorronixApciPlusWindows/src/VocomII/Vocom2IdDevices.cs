/*
 * Three adapter settings variants each start from a copy of given Vocom II settings and pick out
 * one device to connect to, by IP address, by device name or by serial number. Each constructor
 * validates its identifier and throws ArgumentException when the check fails, so construction
 * never stores an identifier that failed validation. When connect parameters are built, the base
 * list comes first and the identifying entry is appended last. Clone passes the instance itself as
 * the defaults together with its current identifier, so the identifier is validated again.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;
using IPAddress = System.Net.IPAddress;

namespace Torronix.ApciPlus.Windows.VocomII
{
    public class Vocom2IdDeviceByIPAddressAdapterSettings : Vocom2AdapterSettings
    {
        public Vocom2IdDeviceByIPAddressAdapterSettings(Vocom2AdapterSettings defaultSettings, string ipAddress)
            : base(defaultSettings) {
            if (!ValidateIpAddress(ipAddress, out var ipa))
            {
                throw new ArgumentException("IP Address is not a valid IPv4 ort IPv6 address.");
            }

            IpAddress = ipa;
        }

        private bool ValidateIpAddress(string iPAddress, out IPAddress ip)
        {
            // Accepts only text that parses to an InterNetwork or InterNetworkV6 address; a host
            // name, for example, fails the parse.
            return (IPAddress.TryParse(iPAddress, out ip) &&
                    (ip.AddressFamily == AddressFamily.InterNetwork ||
                    ip.AddressFamily == AddressFamily.InterNetworkV6));
        }

        public IPAddress IpAddress { get; set; }

        internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol) {
            var parameters = base.GetRp1210ConnectParameters(protocol);

            // The key sent to the driver follows the address family: IPv4Addr for IPv4 and
            // IPv6Addr for IPv6. Any other family can only arrive through the public setter, and
            // it throws here.
            switch (IpAddress.AddressFamily)
            {
                case AddressFamily.InterNetwork:
                    parameters.Add(new Rp1210ConnectParameter("IPv4Addr", IpAddress.ToString()));
                    break;
                case AddressFamily.InterNetworkV6:
                    parameters.Add(new Rp1210ConnectParameter("IPv6Addr", IpAddress.ToString()));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("The supplied IP Adress is neither of AddressFamily IPv4 or IpP6");
            }

            return parameters;
        }


        public override IAdapterSettings Clone() {
            // The address is round-tripped through its text form, which parses back to an equal
            // address.
            return new Vocom2IdDeviceByIPAddressAdapterSettings(this, IpAddress.ToString());
        }
    }

    public class Vocom2IdDeviceByNameAdapterSettings : Vocom2AdapterSettings
    {
        public Vocom2IdDeviceByNameAdapterSettings(Vocom2AdapterSettings defaultSettings, string deviceName)
            : base(defaultSettings) {
            if (!ValidateDeviceName(deviceName))
                throw new ArgumentException("DeviceName is not an 8-digit string with leading zeroes!");

            DeviceName = deviceName;
        }

        public string DeviceName { get; set; }

        private bool ValidateDeviceName(string deviceName)
        {
            // Accepts any non-empty name of at most 16 characters; its content is not checked.
            if (string.IsNullOrEmpty(deviceName))
                return false;
            if (deviceName.Length > 16)
                return false;

            return true;
        }

        internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol) {
            var parameters = base.GetRp1210ConnectParameters(protocol);

            parameters.Add(new Rp1210ConnectParameter("DeviceName", DeviceName));

            return parameters;            
        }

        public override IAdapterSettings Clone() {
            return new Vocom2IdDeviceByNameAdapterSettings(this, DeviceName);
        }
    }

    public class Vocom2IdDeviceBySerialAdapterSettings : Vocom2AdapterSettings
    {
        public Vocom2IdDeviceBySerialAdapterSettings(Vocom2AdapterSettings defaultSettings, string serialNumber)
            : base(defaultSettings) {
            if (!ValidateSerialNumber(serialNumber))
                throw new ArgumentException("SerialNumber is not an 8-digit string with leading zeroes!");

            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; set; }

        private static bool ValidateSerialNumber(string serialNo) { 
            // Requires exactly 8 characters that parse as an Int32, so "00012345" passes and
            // "1234567" fails.
            return (serialNo.Length == 8 && Int32.TryParse(serialNo, out _));
        }

        internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol) {
            var parameters = base.GetRp1210ConnectParameters(protocol);

            parameters.Add(new Rp1210ConnectParameter("SerialNumber", SerialNumber));

            return parameters;            
        }

        public override IAdapterSettings Clone() {
            return new Vocom2IdDeviceBySerialAdapterSettings(this, SerialNumber);
        }
    }
}
