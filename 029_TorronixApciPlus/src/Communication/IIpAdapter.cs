/*
 * IP adapter that exposes its DoIP configuration, activation line state and IP address. Each
 * getter and setter comes in a pair: one takes no connection and the other acts on a given
 * connection. ToString takes the IP version to format the address for.
 */
using System.Net;

namespace Torronix.ApciPlus.Communication
{
    public interface IIpAdapter : IAdapter
    {
        string ToString(IpVersion ipVersion);
        DoipConfiguration GetDoipConfiguration();
        DoipConfiguration GetDoipConfiguration(IConnection connection);
        void SetDoipConfiguration(DoipConfiguration configuration);
        void SetDoipConfiguration(IConnection connection, DoipConfiguration configuration);

        ActivationLineState GetActivationLine();
        ActivationLineState GetActivationLine(IConnection connection);
        void SetActivationLine(ActivationLineState state);
        void SetActivationLine(IConnection connection, ActivationLineState state);

        IPAddress GetIpAddress();
        IPAddress GetIpAddress(IConnection connection);
        void SetIpAddress(IPAddress ipAddress);
        void SetIpAddress(IConnection connection, IPAddress ipAddress);
    }
}
