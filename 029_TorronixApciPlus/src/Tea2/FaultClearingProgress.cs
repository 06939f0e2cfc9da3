/*
 * Clearing progress for one node: its id, percentage and any error, passed unchanged to
 * NodeProgress.
 */
using Torronix.ApciPlus.Architecture.Commands.Fault;

namespace Torronix.ApciPlus.Tea2;

public class FaultClearingProgress: NodeProgress
{
    internal FaultClearingProgress(Tea2NodeId nodeId, int progressPercentage, Exception? exception) : base(nodeId, progressPercentage, exception)
    {
    }
}
