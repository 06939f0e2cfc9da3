/*
 * Outcome of clearing one node: its id and the error, which is null on success.
 */
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2;

public class FaultClearingResult : NodeStatus, IFaultClearingResult
{
    internal FaultClearingResult(Tea2NodeId nodeId, Exception? error) : base(nodeId, error)
    {
    }
}
