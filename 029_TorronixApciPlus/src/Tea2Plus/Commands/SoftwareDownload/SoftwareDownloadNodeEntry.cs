using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Represents a node entry in a nodemap.
    /// </summary>
    public abstract class SoftwareDownloadNodeEntry
    {
        /// <summary>
        /// Creates a SoftwareDownloadNodeEntry.
        /// </summary>
        /// <param name="nodeId">The node id to the node that the result refers to.</param>
        /// <param name="error">The error that produced the result (or <c>null</c> when no error occurred).</param>
        internal SoftwareDownloadNodeEntry(Tea2PlusNodeId nodeId, Exception error)
        {
            // Both values are stored as given; the result sets a null error and progress entries
            // always pass null here.
            NodeId = nodeId;
            Error = error;
        }

        /// <summary>
        /// Gets the error that produced the result (or <c>null</c> when no error occurred).
        /// </summary>
        public Exception Error { get; }

        /// <summary>
        /// Gets the node id to the node that the result refers to.
        /// </summary>
        public Tea2PlusNodeId NodeId { get; }
    }
}
