/*
 * Opens a UDP connection for a DoIP adapter and passes received data to the handler.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP;

namespace Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210
{
    interface IUdpConnectionFactory
    {
        UdpConnection Connect(IpVersion ipVersion, IDoipAdapter adapter, UdpReceiveHandler udpReceived);
    }
}
