namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// ISO 11898 data link layer.
    /// </summary>
    public class Iso11898FdDataLinkLayer : IProtocol
    {
        /// <summary>
        /// The public default constructor allows more instances, so a reference comparison with
        /// Protocol only matches this instance.
        /// </summary>
        public static Iso11898FdDataLinkLayer Protocol { get; } = new Iso11898FdDataLinkLayer();
        /// <summary>
        /// Name of protocol
        /// </summary>
        public string Name
        {
            get
            {
                return "ISO CAN FD";
            }
        }

        /// <summary>
        /// Description of protocol
        /// </summary>
        public string Description
        {
            get
            {
                return "ISO 11898-1 FD datalink layer protocol";
            }
        }
    }
}
