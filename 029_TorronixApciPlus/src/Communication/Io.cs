/*
 * Protocol descriptor for analog and digital IO with a fixed name and description; the static
 * Protocol is the shared instance, though the public constructor allows others.
 */
namespace Torronix.ApciPlus.Communication
{
    internal class Io : IProtocol
    {
        public static IProtocol Protocol { get; } = new Io();

        public Io()
        {
        }
        /// <summary>
        /// Name of protocol.
        /// </summary>
        public string Name
        {
            get
            {
                return "IO";
            }
        }

        /// <summary>
        /// Description of protocol.
        /// </summary>
        public string Description
        {
            get
            {
                return "Analog and Digital IO protocol dummy";
            }
        }
    }
}
