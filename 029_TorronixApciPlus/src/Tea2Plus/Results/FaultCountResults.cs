using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    /// <summary>
    /// Holds per-node fault counts from the vehicle and adds them into the vehicle or node model.
    /// </summary>
    public class FaultCountResults : GenericResults<Tea2PlusFaultCount>, IFaultCountResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FaultCountResults)));

        public FaultCountResults(IList<Tea2PlusFaultCount> results)
            : base(results)
        {
        }

        public void Fill(IVehicle vehicle)
        {
            // Reset first so repeated fills replace the total rather than add to a stale value; an
            // empty result list leaves zero.
            vehicle.FaultCount = 0;

            foreach (Tea2PlusFaultCount result in list)
            {
                vehicle.FaultCount += result.Count;
            } 
        }

        public void Fill(INode node)
        {
            // Only counts whose NodeId matches this node are summed, so a node absent from the
            // results ends with zero, not its old count.
            node.FaultCount = 0;

            foreach (Tea2PlusFaultCount result in list)
            {
                if (result.NodeId.Equals(node.Id))
                {
                    node.FaultCount += result.Count;
                }
            }
        }

        /// <summary>
        /// Indexer to get Fault count for the given NodeId.
        /// </summary>
        /// <param name="nodeId">Id of the Node to get fault count for.</param>
        /// <returns>INodeFaultCount corresponding to the given nodeId</returns>
        IFaultCount IFaultCountResults.this[INodeId nodeId]
        {
            get
            {
                // Only the protocol's own node id type is accepted, since the typed indexer below
                // compares against it.
                Check.IsValidType.Require(log, nodeId, typeof(Tea2PlusNodeId), "nodeId");

                return this[(Tea2PlusNodeId)nodeId];
            }
        }

        /// <summary>
        /// Indexer to get Fault count at the given nodeId.
        /// </summary>
        /// <param name="nodeId">NodeId of the INode to get fault count for.</param>
        /// <returns>Tea2PlusFaultCount at the given nodeId.</returns>
        public Tea2PlusFaultCount this[Tea2PlusNodeId nodeId]
        {
            get
            {
                // If several entries share the node id, the first one wins; the vehicle fill above
                // still sums all of them.
                Tea2PlusFaultCount result = list.FirstOrDefault(f => f.NodeId.Equals(nodeId));

                if (result != null)
                {
                    return result;
                }

                // A missing id throws instead of returning null, so callers that may miss should
                // test Contains first.
                throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", nodeId)));
            }
        }

        /// <summary>
        /// IFaultCountResults index getter.
        /// </summary>
        /// <param name="index">Index of the IFaultCount item to get.</param>
        /// <returns>IFaultCount at the given index.</returns>
        IFaultCount IFaultCountResults.this[int index]
        {
            get { return list[index]; }
        }

        bool IFaultCountResults.Contains(INodeId nodeId)
        {
            return list.FirstOrDefault(t => t.NodeId.Equals(nodeId)) != null;
        }

        /// <summary>
        /// Checks whether there is handle to a Tea2PlusFaultCount with the given Id.
        /// </summary>
        /// <param name="nodeId">Identifier of a Tea2PlusFaultCount.</param>
        /// <returns>True if there is a Tea2PlusFaultCount with the given Id, false if not.</returns>
        public bool Contains(Tea2PlusNodeId nodeId)
        {
            // Delegates to the interface version so both lookups use the same equality rule.
            return ((IFaultCountResults)this).Contains(nodeId);
        }

        IEnumerator<IFaultCount> IEnumerable<IFaultCount>.GetEnumerator()
        {
            foreach (IFaultCount result in list)
            {
                yield return result;
            }
        }
    }
}
