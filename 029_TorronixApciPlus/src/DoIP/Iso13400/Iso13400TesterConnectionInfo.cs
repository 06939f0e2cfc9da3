/*
 * Describes a DoIP tester connection for the connection layer, answering from whichever network
 * layer it wraps: a single carrier or a multi-entity agent. Connection state, the description text
 * and the parent connection are all taken from or passed to that carrier. The wireless query
 * always answers not supported, and disconnect and dispose do nothing here.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    class Iso13400TesterConnectionInfo : IConnectionInfo, IDisposable, IParentConnection
    {
        public Iso13400TesterConnectionInfo(IIso13400NetworkLayer carrier)
        {
            Carrier = carrier;
        }

        #region Connection Interface
        public bool IsConnected => Carrier.IsConnected;

        public Communication.WirelessState IsWireless()
        {
            return Communication.WirelessState.NotSupported;
        }

        /// <summary>
        /// A single carrier gives "IPv4 to " or "IPv6 to " followed by its address. An agent counts
        /// its addresses by family, so 2 IPv4 and 1 IPv6 give "IP agent (2 V4, 1 V6)". An agent
        /// without addresses gives "IP agent ()".
        /// </summary>
        public string Description
        {
            get
            {
                if (Carrier is Iso13400TesterCarrier iso13400TesterCarrier)
                {
                    var ipAddress = iso13400TesterCarrier.IpAddress;
                    return $"IPv{(ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork ? '4' : '6')} to {ipAddress}";
                }
                if (Carrier is Iso13400TesterConnectionAgent agent)
                {
                    var description = new System.Text.StringBuilder("IP agent (");
                    var addresses = agent.IpAddresses;
                    int countV4 = addresses.Count(i => (i.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)); // IPv4
                    if (countV4 > 0)
                    {
                        description.AppendFormat("{0} V4", countV4);
                    }
                    int countV6 = addresses.Count(i => (i.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)); // IPv6
                    if (countV6 > 0)
                    {
                        if (countV4 > 0)
                        {
                            description.Append(", ");
                        }
                        description.AppendFormat("{0} V6", countV6);
                    }
                    description.Append(')');
                    return description.ToString();
                }
                return "<Unknown>";
            }
        }

        public IIso13400NetworkLayer Carrier { get; }

        /// <summary>
        /// Null when the wrapped network layer does not also implement ICarrier.
        /// </summary>
        ICarrier IConnectionInfo.Carrier => Carrier as ICarrier;

        public void SetDisconnected()
        {
        }

        public void Dispose()
        {
        }

        #endregion

        Communication.Connection IParentConnection.Connection
        {
            get { return Connection; }
            set
            {
                Connection = value;
            }
        }

        public Communication.Connection Connection
        {
            get { return connection; }
            // Stores the connection and passes it on to the carrier when the carrier accepts a
            // parent connection.
            internal set
            {
                connection = value;
                if (Carrier is Communication.IParentConnection parentConnection)
                {
                    parentConnection.Connection = connection;
                }
            }
        }
        Communication.Connection connection;
    }
}
