using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest
{
    /// <summary>
    /// Class storing node request progress event params.
    /// </summary>
    public class NodeRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the NodeRequestProgressChangedArgs class
        /// </summary>
        internal NodeRequestProgressChangedArgs(List<INode> nodes, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // The list reference is shared, not copied. Changes made by the producer after raising
            // the event are visible to handlers.
            Nodes = nodes;
        }

        /// <summary>
        /// Gets the nodes list.
        /// </summary>
        public List<INode> Nodes { get; }
    }
}
