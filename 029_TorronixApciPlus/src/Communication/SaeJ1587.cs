/*
 * Descriptor for the SAE J1587/J1708 protocol; the private constructor makes Protocol the only
 * instance, so comparing references identifies it. ToString returns the name, which the other
 * descriptors here do not override.
 */
namespace Torronix.ApciPlus.Communication
{
    public class SaeJ1587 : IProtocol
    {
        public static SaeJ1587 Protocol { get; } = new SaeJ1587();

        private SaeJ1587()
        {
        }
        /// <summary>
        /// Name of protocol
        /// </summary>
        public string Name
        {
            get
            {
                return "SAE J1587";
            }
        }

        /// <summary>
        /// Description of protocol
        /// </summary>
        public string Description
        {
            get
            {
                return "SAE J1587/J1708 network layer protocol";
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
