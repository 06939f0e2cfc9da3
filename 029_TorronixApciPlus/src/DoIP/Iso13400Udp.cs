/*
 * Defines the two DoIP UDP protocol identities, one for each IP version. Each is exposed as a
 * single static instance behind a private constructor. EthernetAdapter.Connect recognises both
 * types and hands them to the base adapter's connection handling.
 */
namespace Torronix.ApciPlus.DoIP
{
    using Torronix.ApciPlus.Communication;

    internal abstract class Iso13400Udp : IProtocol
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
    }

    internal class Iso13400UdpIPv4 : Iso13400Udp
    {
        public static Iso13400UdpIPv4 Protocol { get; } = new();
        private Iso13400UdpIPv4()
        {
        }

        public override string Name => "ISO 13400 UDP IPv4";

        public override string Description => "DoIP UDP IPv4";

        public override string ToString() => this.Name;
    }

    internal class Iso13400UdpIPv6 : Iso13400Udp
    {
        public static Iso13400UdpIPv6 Protocol { get; } = new();
        private Iso13400UdpIPv6()
        {
        }
        public override string Name => "ISO 13400 UDP IPv6";

        public override string Description => "DoIP UDP IPv6";

        public override string ToString() => this.Name;
    }
}
