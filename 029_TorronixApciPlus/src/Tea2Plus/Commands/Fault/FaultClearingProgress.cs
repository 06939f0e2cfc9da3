/*
 * Reports how far clearing faults on one node has got, as a percentage with an optional error,
 * using the shared node-progress base.
 */
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

/// <summary>
/// Information about clearing node faults. 
/// </summary>
public class FaultClearingProgress : NodeProgress, INodeProgress
{
    internal FaultClearingProgress(Tea2PlusNodeId nodeId, int progressPercentage)
        : base(nodeId, progressPercentage)
    {
    }
    /// <summary>
    /// The error is passed on to the base; the other constructor leaves it null.
    /// </summary>
    internal FaultClearingProgress(Tea2PlusNodeId nodeId, int progressPercentage, Exception? error)
        : base(nodeId, progressPercentage, error)
    {
    }
}
