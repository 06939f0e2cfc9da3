using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.DoIP
{
    /// <summary>
    /// Communication settings for a <see cref="IConnection"/> object to an identified DoIP vehicle.
    /// </summary>
    public class DoipVehicleCommunicationSettings : IIpCommunicationSettings
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DoipVehicleCommunicationSettings"/> class using the specified parameters.
        /// </summary>
        /// 
        /// <param name="doipVehicle">
        ///     The <see cref="IDoipVehicle"/> to be used when doing the physical vehicle identification.
        /// </param>
        public DoipVehicleCommunicationSettings(IDoipVehicle doipVehicle)
        {
            // Needs full DoIP authorization, just like the public direct-settings constructor.
            ApiAuthorizer.Authorize(MethodAuthorization.FullDoip);

            DoipVehicle = doipVehicle;
        }

        /// <summary>
        /// Gets the physical vehicle identification.
        /// </summary>
        ///
        /// <value>
        ///     The physical vehicle identification.
        /// </value>
        public IDoipVehicle DoipVehicle { get; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        ///
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // The copy shares the same vehicle object. It also runs authorization again.
            return new DoipVehicleCommunicationSettings(DoipVehicle);
        }

        /// <summary>
        /// Gets the name of the setting.
        /// </summary>
        public string Name { get { return "Doip vehicle communication settings"; } }

        /// <summary>
        /// Apply the setting for the given connection.
        /// </summary>
        /// 
        /// <param name="connection">
        ///     The connection to be updated.
        /// </param>
        public void ApplySettings(IConnection connection)
        {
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
                // Only the first identified vehicle decides the version. If there are none, the
                // result is V4.
                var firstDoipVehicle = DoipVehicle.FirstOrDefault();
                // The null check covers an empty vehicle set. Mixed IPv4 and IPv6 vehicles still
                // give the version of the first one.
                if (firstDoipVehicle != null && firstDoipVehicle.Ip.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    return IpVersion.V6;
                }

                return IpVersion.V4;
            }
        }

        /// <summary>
        /// Gets the range of remote IP addresses.
        /// </summary>
        public IEnumerable<IPAddress> RemoteIpAddresses => DoipVehicle.Select(d => d.Ip);
    }
}
