/*
 * IP adapter extended with DoIP UDP discovery. StartUdpListener opens a listener for an IP version
 * and returns a connection, and CloseUdp closes one or all. The Request methods ask for vehicle
 * identification (plain, by Eid or by VIN), entity status or power mode, either per IP version or
 * for one address. Received messages are raised through UdpReceived, with the adapter as sender.
 */
using System.Net;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.DoIP
{
    public interface IDoipAdapter : IIpAdapter
    {
        bool IsDoipEntity { get; }

        event UdpReceiveHandler UdpReceived;

        IConnection StartUdpListener(IpVersion ipVersion);
        void CloseUdp();
        void CloseUdp(IpVersion ipVersion);

        void RequestVehicleIdentification(IpVersion ipVersion);
        void RequestEntityStatus(IPAddress ipAddress);
        void RequestPowerMode(IPAddress ipAddress);
        void RequestVehicleIdentificationWithEid(IpVersion ipVersion, byte[] eid);
        void RequestVehicleIdentificationWithVin(IpVersion ipVersion, string vin);
        void RequestVehicleIdentification(IPAddress ipAddress);
    }

    public delegate void UdpReceiveHandler(IDoipAdapter sender, DoipReceivedMessage message);
}
