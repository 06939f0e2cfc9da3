/*
 * Settings for DoIP over UDP on IPv6 that hold no state, so Clone and Default each return a new
 * instance.
 */
using System;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    class Iso13400UdpIPv6Settings : ICommunicationSettings
    {
        public object Clone()
        {
            return new Iso13400UdpIPv6Settings();
        }
        public string Name { get { return "ISO 13400 UDP IPv6 (settings)"; } }

        public void ApplySettings(IConnection connection)
        {
        }
        public IProtocol AdapterProtocol { get { return Iso13400UdpIPv6.Protocol; } }


        public static ICommunicationSettings Default => new Iso13400UdpIPv6Settings();



        /// <summary>
        /// Static and fixed at 2000, the same value as the IPv4 settings; ApplySettings does
        /// nothing with it.
        /// </summary>
        public static Int32 DoIP_Control { get; } = 2000;
    }
}
