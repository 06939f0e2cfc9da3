using System;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Architecture.Entities;
namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Result of data transfer. Informs about the result of data transfer to individual node.
    /// </summary>
    public class SoftwareDownloadNodeResult : SoftwareDownloadNodeEntry, ISoftwareDownloadNodeResult, INodable
    {
        /// <summary>
        /// Creates a SoftwareDownloadNodeResult.
        /// </summary>
        /// <param name="nodeId">Node identifier for the node being targeted.</param>
        /// <param name="error">Error that occurred during the target software download.</param>
        internal SoftwareDownloadNodeResult(Tea2PlusNodeId nodeId, Exception error) : base(nodeId, error) { }

        /// <summary>
        /// Gets whether the request was aborted.
        /// </summary>
        public bool Aborted { get { return aborted; } }

        /// <summary>
        /// Details about the programming operations.
        /// </summary>
        public ProgrammingStepNodeStatistics Statistics { get; set; }

        /// <summary>
        /// One-way flag; nothing shown clears it once set.
        /// </summary>
        internal void SetAborted()
        {
            aborted = true;
        }

        private bool aborted;

        /// <summary>
        /// Gets the node ID of the response
        /// </summary>
        INodeId INodable.NodeId { get { return NodeId; } }
    }
}
