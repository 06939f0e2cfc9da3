using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Contains the results of a ISO 13400 local diagnose.
    /// </summary>
    public class Iso13400Result
    {

        /// <summary>
        /// Ethernet Configuration used
        /// </summary>
        public enum EthernetConfiguration
        {
            /// <summary>
            /// Ethernet Configuration A - 12 V Vehicle Power Input, DC Input, TAP, ECM
            /// </summary>
            A = 2,

            /// <summary>
            /// Ethernet Configuration B - 24 V Vehicle Power Input, DC Input, TAP
            /// </summary>
            B = 3
        }

        internal Iso13400Result(EthernetConfiguration ethernetConfiguration)
        {
            DetectedEthernetConfiguration = ethernetConfiguration;
        }

        /// <summary>
        /// Returns The found protocol
        /// </summary>
        public IProtocol Protocol
        {
            // Always the shared ISO 13400 protocol object.
            get { return Torronix.ApciPlus.DoIP.Iso13400NetworkLayer.Protocol; }
        }

        /// <summary>
        /// Ethernet Configuration used by server
        /// </summary>         
        public EthernetConfiguration DetectedEthernetConfiguration { get; }

        /// <summary>
        /// Returns info about protocol found
        /// </summary>
        public override string ToString()
        {
            // Prints the name of the enum member, such as "A", not its number.
            return $"{Protocol.Name} (Configuration {DetectedEthernetConfiguration})";
        }
    }
}
