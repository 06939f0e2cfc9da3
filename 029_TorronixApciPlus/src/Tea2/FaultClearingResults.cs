/*
 * Holds the clearing results for each node and looks them up by position or by node id. Lookups by
 * id scan the list in order and use the first entry whose NodeId equals the key.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2;

public class FaultClearingResults : GenericResults<FaultClearingResult>, IFaultClearingResults
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(FaultClearingResults)));

    public FaultClearingResults(IList<FaultClearingResult> results) : base(results)
    {
    }

    IFaultClearingResult IFaultClearingResults.this[int index] => list[index];

    IFaultClearingResult IFaultClearingResults.this[INodeId nodeId]
    {
        get
        {
            // Keys that are not a Tea2NodeId are rejected by this type check before the typed
            // indexer runs.
            Checking.Check.IsValidType.Require(log, nodeId, typeof(Tea2NodeId), nameof(nodeId));
            return this[(Tea2NodeId)nodeId];
        }
    }

    public FaultClearingResult this[Tea2NodeId nodeId] {
        get {
            // A node with no result throws IndexOutOfRangeException instead of returning null.
            FaultClearingResult ?result = list.FirstOrDefault(f => f.NodeId.Equals(nodeId));
            if (result != null)
            {
                return result;
            }
            else throw log.Error(new IndexOutOfRangeException($"{nodeId} not found among results."));
        }
    }

    /// <summary>
    /// Returns false when no entry matches; unlike the indexer, it accepts any INodeId without a
    /// type check.
    /// </summary>
    bool IFaultClearingResults.Contains(INodeId nodeId)
    {
        FaultClearingResult? result = list.FirstOrDefault(t => t.NodeId.Equals(nodeId));
        return result != null;
    }

    public bool Contains(INodeId nodeId)
    {
        return ((IFaultClearingResults)this).Contains(nodeId);
    }

    /// <summary>
    /// Always throws NotSupportedException.
    /// </summary>
    [Obsolete("Not Supported,implemented due to interface")]
    public void Fill(IVehicle vehicle)
    {
        throw new NotSupportedException("Not Supported,implemented due to interface");
    }

    IEnumerator<IFaultClearingResult> IEnumerable<IFaultClearingResult>.GetEnumerator()
    {
        return list.Cast<IFaultClearingResult>().GetEnumerator();
    }
}
