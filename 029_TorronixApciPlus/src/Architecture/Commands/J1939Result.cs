using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Contains the result of a local diagnostic request for a SAE J1939 vehicle
    /// </summary>
    public class J1939Result
    {
        /// <summary>
		/// Constructs a new instance of <see cref="J1939Result"/>
		/// </summary>
		/// <param name="speed">The baudrate for the communication</param>
		/// <param name="channel">The communication channel</param>
        public J1939Result(uint speed, int channel)
        {
            Speed = speed;
            Channel = channel;
        }

        /// <summary>
        /// Returns protocol found
        /// </summary>
        public IProtocol Protocol
        {
            get
            {
                // Always the shared SAE J1939 protocol object. Only the speed and channel vary.
                return SaeJ1939.Protocol;
            }
        }

        /// <summary>
        /// Returns baudrate used to find Sae J1939 vehicle.
        /// </summary>
        public uint Speed { get; }

        /// <summary>
        /// Returns Can channel used to find Sae J1939 vehicle.
        /// </summary>
        public int Channel { get; set; }

		/// <summary>
        /// Returns info about protocol found
        /// </summary>
        public override string ToString()
        {
            // Speed is printed in bits per second, for example "(500000 b/sec, channel 1)".
            return string.Format("{0} ({1} b/sec, channel {2})", Protocol.Name, Speed, Channel);
        }
    }
}
