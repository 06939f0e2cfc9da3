using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest
{
    /// <summary>
    /// Represents an intermediate status report of a node request.
    /// </summary>
    public class NodeRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new NodeRequestProgress instance.
        /// </summary>
        /// <param name="nodes">Nodes that has been received so far.</param>
        /// <param name="progressPercentage">Progress expressed
        /// as percent.</param>
        internal NodeRequestProgress(List<INode> nodes,
                                     int progressPercentage)
        {
            // The list is kept by reference, so the caller sees any later changes the sender makes
            // to it.
            this.ProgressPercentage = progressPercentage;
            this.Nodes = nodes;
        }                
        

        /// <summary>
        /// Progress, expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// List of nodes received so far.
        /// </summary>
        public List<INode> Nodes { get; }
    }
}
