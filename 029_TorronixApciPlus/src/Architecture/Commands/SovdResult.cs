using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Sovd;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Contains the SOVDs parameters 
    /// Parameters returns information about ECUs, DIDs, UUIDs etc. if any information exists.
    /// </summary>
    public class SovdResult
    {
        /// <summary>
        /// Constructs a new instance of <see cref="SovdResult"/>
        /// </summary>
        /// <param name="parameters">Available SOVD parameters</param>
        public SovdResult(SovdParameters parameters)
        {
            // The parameters are kept as given and are not checked for null.
            Parameters = parameters;
        }

        /// <summary>
        /// Gets the <see cref="SovdParameters"/>
        /// </summary>
        public SovdParameters Parameters { get; private set; }

        /// <summary>
        /// Returns protocol found during SOVD communication
        /// </summary>
        public static IProtocol Protocol
        {
            get
            {
                return SovdProtocol.Protocol;
            }
        }

        /// <summary>
        /// Returns info about protocol found
        /// </summary>
        public override string ToString()
        {
            return Protocol.Name;
        }
    }
}
