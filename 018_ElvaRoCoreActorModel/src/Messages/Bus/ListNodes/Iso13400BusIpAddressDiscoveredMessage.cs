/*
 * Message carrying an IP address string found on an ISO 13400 bus. The string is stored without
 * checks and may be null.
 */
namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class Iso13400BusIpAddressDiscoveredMessage : MessageBase
    {
        public string IpAddress { get; }

        public Iso13400BusIpAddressDiscoveredMessage(string ipAddress)
        {
            IpAddress = ipAddress;
        }
    }
}
