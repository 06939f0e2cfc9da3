using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// SAE J1939 agregator layer.
    /// Note, this protocol adapter does not support connections directly.
    /// </summary>
    public class SaeJ1939 : IProtocol
    {
        /// <summary>
        /// Only instance, because the constructor is private.
        /// </summary>
        public static IProtocol Protocol { get; } = new SaeJ1939();

        private SaeJ1939() { }

        /// <summary>
        /// Name of protocol
        /// </summary>
        public string Name
        {
            get
            {
                return "SAE J1939";
            }
        }

        /// <summary>
        /// Description of protocol
        /// </summary>
        public string Description
        {
            get
            {
                return "SAE J1939 Network layer dummy";
            }
        }
    }
}
