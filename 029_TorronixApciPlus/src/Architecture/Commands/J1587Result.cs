using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture.Commands
{
    /// <summary>
    /// Contains the result of an J1587 find.
    /// </summary>
    public class J1587Result
    {
        /// <summary>
        /// Returns J1587 Protocol found during local diagnose.
        /// </summary>
        public IProtocol Protocol
        {
            get
            {
                // The value is always the shared SAE J1587 protocol object. The result carries no
                // data of its own.
                return SaeJ1587.Protocol;
            }
        }
        /// <summary>
        /// Returns the name of the protocol found.
        /// </summary>
        /// <returns>A string representation of the protocol found.</returns>
        public override string ToString()
        {
            return Protocol.Name;
        }
    }
}
