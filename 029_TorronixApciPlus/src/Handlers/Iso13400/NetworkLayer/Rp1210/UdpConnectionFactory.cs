namespace Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210
{
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.DoIP;

    /// <summary>
    /// Opens the adapter's ISO 13400 UDP protocol for an IP version and attaches a handler that
    /// hands each received DoIP message to the given callback.
    /// </summary>
    internal class UdpConnectionFactory : IUdpConnectionFactory
    {
        public UdpConnection Connect(IpVersion ipVersion, IDoipAdapter adapter, UdpReceiveHandler udpReceived)
        {
            IProtocol protocol = ipVersion == IpVersion.V4 ? Iso13400UdpIPv4.Protocol : Iso13400UdpIPv6.Protocol;
            IConnection connection = adapter.Connect(protocol);
            var handler = new Iso13400UdpHandler(connection.Info, adapter, ipVersion, udpReceived);
            return new UdpConnection(connection, handler);
        }
    }
}
