using System;
using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Enabling or disabling the broadcast of one node failed.
    /// </summary>
    public class BroadcastControlException : Exception
    {
        /// <summary>
        /// The message names the node through its ToString and the direction requested; the cause
        /// stays in InnerException.
        /// </summary>
        internal BroadcastControlException(Tea2Node node, bool enableBroadcast, Exception innerException)
            : base(string.Format("Failed to {0} broadcast on node {1}.", enableBroadcast ? "enable" : "disable", node), innerException)
        {
            Node = node;
            EnableBroadcast = enableBroadcast;
        }

        public Tea2Node Node { get; private set; }

        public bool EnableBroadcast { get; private set; }
    }
}
