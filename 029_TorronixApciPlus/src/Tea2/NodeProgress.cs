/*
 * Abstract status carrying a node id, an optional error and a progress percentage. Both
 * constructors are private protected, so only derived classes in this assembly can create one. The
 * shorter constructor records no error, and the percentage is stored without any range check.
 */
using System;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Abstract class for progress information about the Flash installation
    /// </summary>
    public abstract class NodeProgress : NodeStatus
    {
        private protected NodeProgress(Tea2NodeId nodeId, int progressPercentage) : base(nodeId, null)
        {
            ProgressPercentage = progressPercentage;
        }

        private protected NodeProgress(Tea2NodeId nodeId, int progressPercentage, Exception error) : base(nodeId, error)
        {
            ProgressPercentage = progressPercentage;
        }

        public int ProgressPercentage { get; }
    }
}
