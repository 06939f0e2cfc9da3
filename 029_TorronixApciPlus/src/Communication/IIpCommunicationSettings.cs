/*
 * IP communication settings that add the IP version and the remote addresses.
 */
using System.Collections.Generic;
using System.Net;

namespace Torronix.ApciPlus.Communication
{
    internal interface IIpCommunicationSettings : ICommunicationSettings
    {
        IpVersion IpVersion { get; }
        public IEnumerable<IPAddress> RemoteIpAddresses { get; }
    }
}
