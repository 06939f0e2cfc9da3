namespace Torronix.ApciPlus.DoIP
{
    using Torronix.ApciPlus.Communication;

    /// <summary>
    /// ISO 13400 network layer protocol
    /// </summary>
    public class Iso13400NetworkLayer : IProtocol
    {
        /// <summary>
        /// The singleton instance
        /// </summary>
        public static Iso13400NetworkLayer Protocol { get; } = new Iso13400NetworkLayer();

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso13400NetworkLayer"/> class.
        /// </summary>
        private Iso13400NetworkLayer()
        {
        }

        /// <summary>
        /// Gets the name of this protocol.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => "ISO 13400";

        /// <summary>
        /// Gets a description of this protocol.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description => "DoIP";

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString() => this.Name;
    }
}
