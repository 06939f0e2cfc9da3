using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception signaling that max number of physical target addresses have been reached.
    /// </summary>
    public sealed class SimultaneousPhysicalRequestsMaxException : CommunicationChannelAccessRefusedException
    {
        /// <summary>
        /// The message is built before SimultaneousPhysicalRequestsMax is set, so it takes max from
        /// the argument.
        /// </summary>
        internal SimultaneousPhysicalRequestsMaxException(ushort ta, ushort max)
            : base(ta, TAType.Physical, FormatMessage(ta, max))
        {
            SimultaneousPhysicalRequestsMax = max;
        }

        private static string FormatMessage(ushort ta, ushort max)
        {
            // The limit is printed in decimal and the target address as at least two hex digits,
            // e.g. 0x7e0.
            return string.Format("Max number of simultaneous physical requests ({0}) reached. Access to target address 0x{1:x2} not granted.",
                                 max, ta);
        }

        /// <summary>
        /// The limit of maximum simultaneous physical requests.
        /// </summary>
        public ushort SimultaneousPhysicalRequestsMax { get; private set; }
    }
}
