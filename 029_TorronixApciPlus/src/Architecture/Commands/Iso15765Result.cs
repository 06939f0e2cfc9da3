using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Contains the result of a local diagnose.
    /// To get more detailed information the CanIdResults can be used.
    /// </summary>
    public class Iso15765Result
    {
        /// <summary>
		/// Constructs a new instance of <see cref="Iso15765Result"/>
		/// </summary>
		/// <param name="canIdResults">Found CAN pairs and found data </param>
		/// <param name="speed">The baudrate for the communication</param>
		/// <param name="channel">The communication channel</param>
        /// <param name="pinSelection">Specifies witch pins to use (string is used for not that's implemented for possible future usage)</param>
        public Iso15765Result(List<CanIdResult> canIdResults, uint speed, int channel, string pinSelection)
        {
            // The list is stored as given, not copied, and ToString fails if it is null.
            CanIdResults = canIdResults;
            Speed = speed;
            Channel = channel;
            PinSelection = pinSelection;
        }

        /// <summary>
        /// Returns found protocol
        /// </summary>
        public IProtocol Protocol
        {
            get { return Iso15765NetworkLayer.Protocol; }
        }

        /// <summary>
        /// Returns found Pairs and what's found on them
        /// </summary>
        public List<CanIdResult> CanIdResults { get; }

        /// <summary>
        /// The speed used to find protocol and can pairs
        /// </summary>
        public uint Speed { get; }

        /// <summary>
		/// The channel used to find protocol and can pairs
		/// </summary>
        public int Channel { get; set; }

        /// <summary>
        /// Info about pin selection. 
        /// </summary>
        public string PinSelection { get; set; }

        /// <summary>
        /// Shows info about protocol found
        /// </summary>
        public override string ToString()
        {
            // The CAN id results are joined with ", " inside the brackets.
            string props = string.Format("{0} b/sec, channel {1}, Can Ids[{2}]", Speed, Channel, FormattedArray<CanIdResult>.Format("{0}", ", ", CanIdResults.ToArray()));
            // PinSelection is printed only when it has been set.
            if (PinSelection != null)
            {
                props += ", PinSelection " + PinSelection;
            }

            return Protocol.Name + " (" + props + ")";
        }
    }
}
