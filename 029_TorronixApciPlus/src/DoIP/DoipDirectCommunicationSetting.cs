using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.DoIP
{
    /// <summary>
    /// Direct communication settings for a <see cref="IConnection"/> object to a single IP address.
    /// </summary>
    public class DoipDirectCommunicationSetting : IIpCommunicationSettings, IApplicationLayerable, IRp1210Settings
    {
        /// <summary>
        /// The default remote address is the IPv4 loopback.
        /// </summary>
        private static readonly string Ipv4DefaultRemoteAddress = IPAddress.Loopback.ToString();

        /// <summary>
        /// Default uses the internal constructor, so it skips authorization when the type is first
        /// loaded.
        /// </summary>
        public static DoipDirectCommunicationSetting Default { get; } = new DoipDirectCommunicationSetting(IPAddress.Parse(Ipv4DefaultRemoteAddress), true);

        /// <summary>
        /// New instances share the single Default application-layer settings until the copy
        /// constructor clones them.
        /// </summary>
        public DoipApplicationLayerSettings ApplicationLayerSettings { get; } = DoipApplicationLayerSettings.Default;

        IApplicationTimeable IApplicationLayerable.ApplicationLayerSettings
        {
            get { return ApplicationLayerSettings; }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DoipDirectCommunicationSetting"/> class using the specified parameters.
        /// </summary>
        /// 
        /// <param name="ipAddress">
        ///     The IP address to be used when creating a connection.
        /// </param>
        public DoipDirectCommunicationSetting(IPAddress ipAddress)
        {
            // Public construction requires full DoIP authorization. The internal overload skips
            // it.
            ApiAuthorizer.Authorize(MethodAuthorization.FullDoip);

            IpAddress = ipAddress;
        }

        /// <summary>
        /// The flag parameter is not read; it only picks this overload, which does no
        /// authorization.
        /// </summary>
        internal DoipDirectCommunicationSetting(IPAddress ipAddress, bool internalUse)
        {
            IpAddress = ipAddress;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DoipDirectCommunicationSetting"/> class using the specified parameters.
        /// </summary>
        /// 
        /// <param name="other">
        ///     The other instance to copy from.
        /// </param>
        public DoipDirectCommunicationSetting(DoipDirectCommunicationSetting other)
        {
            // Builds a fresh IPAddress from the raw bytes, so the copy does not share the other
            // instance's object.
            IpAddress = new IPAddress(other.IpAddress.GetAddressBytes());
            // A clone, so timing changes on the copy do not reach the original.
            ApplicationLayerSettings = (DoipApplicationLayerSettings)other.ApplicationLayerSettings.Clone();
        }

        /// <summary>
        /// Gets the remote IP address.
        /// </summary>
        ///
        /// <value>
        ///     The remote IP address.
        /// </value>
        public IPAddress IpAddress { get; internal set; }

        /// <summary>
        /// Sets the IP address.
        /// </summary>
        /// <param name="address">IP Address</param>
        public void SetIpAddress(IPAddress address)
        {
            // Changing the address later needs the same authorization as public construction.
            ApiAuthorizer.Authorize(MethodAuthorization.FullDoip);

            IpAddress = address;
        }

        /// <summary>
        /// Gets the name of the setting.
        /// </summary>
        public string Name { get { return "Doip direct communication settings"; } }

        /// <summary>
        /// Apply the setting for the given connection.
        /// </summary>
        /// 
        /// <param name="connection">
        ///     The connection to be updated.
        /// </param>
        public void ApplySettings(IConnection connection)
        {
            // Only the application layer is applied. The IP address is used elsewhere, as
            // RemoteIpAddresses and the RP1210 parameters.
            ApplicationLayerSettings.ApplySettings(connection);
        }

        /// <summary>
        /// Creates a new <see cref="DoipDirectCommunicationSetting"/> object that is a copy
        /// of the current instance.
        /// </summary>
        ///
        /// <returns>
        ///     A new <see cref="DoipDirectCommunicationSetting"/> object.
        /// </returns>
        public DoipDirectCommunicationSetting Clone()
        {
            return new DoipDirectCommunicationSetting(this);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        ///
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Gets the adapter protocol.
        /// </summary>
        public IProtocol AdapterProtocol => Iso13400NetworkLayer.Protocol;

        /// <summary>
        /// Gets the IP version.
        /// </summary>
        public IpVersion IpVersion
        {
            get
            {
                // Any address that is not IPv6 counts as V4.
                if (IpAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    return IpVersion.V6;
                }

                return IpVersion.V4;
            }
        }

        /// <summary>
        /// Gets the range of remote IP addresses.
        /// </summary>
        public IEnumerable<IPAddress> RemoteIpAddresses => new List<IPAddress>() { IpAddress };

        /// <summary>
        /// Only the ISO 13400 protocol gets an IPAddress parameter. Any other protocol, or a null
        /// address, gives an empty list.
        /// </summary>
        List<Rp1210ConnectParameter> IRp1210Settings.GetRp1210ConnectParameters(IProtocol protocol)
        {
            List<Rp1210ConnectParameter> connectParams = new List<Rp1210ConnectParameter>();

            if (protocol == Iso13400NetworkLayer.Protocol)
            {
                if (IpAddress != null)
                {
                    connectParams.Add(new Rp1210ConnectParameter("IPAddress", IpAddress.ToString()));
                }
            }
            return connectParams;
        }
    }
}
