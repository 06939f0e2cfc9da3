using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// ISO 11898-1 data link layer.
    /// </summary>
    public class Iso11898DataLinkLayer : IProtocol
    {
        private Iso11898DataLinkLayer()
        {
        }

        /// <summary>
        /// The private constructor makes this the only instance, so reference comparisons such as
        /// the IsCanProtocol check in Connection hold.
        /// </summary>
        public static Iso11898DataLinkLayer Protocol { get; } = new Iso11898DataLinkLayer();

        /// <summary>
        /// Name of protocol
        /// </summary>
        public string Name
        {
            get
            {
                return "ISO CAN";
            }
        }

        /// <summary>
        /// Description of protocol
        /// </summary>
        public string Description
        {
            get
            {
                return "ISO 11898-1 datalink layer protocol";
            }
        }
    }
}
