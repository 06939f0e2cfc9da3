/*
 * Progress report for a trailer node request that carries the list of trailer nodes handed in by
 * the raiser, beside the percentage and user state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.TrailerNodeRequest
{
    /// <summary>
    /// TrailerNodeRequest progress changed event args.
    /// </summary>
    public class TrailerNodeRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        internal TrailerNodeRequestProgressChangedArgs(List<ITrailerNode> nodes,int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Keeps the given list reference, so handlers see that same list.
            TrailerNodes = nodes;
        }

        /// <summary>
        /// Trailer Nodes
        /// </summary>
        public List<ITrailerNode> TrailerNodes { get; }
    }
}
