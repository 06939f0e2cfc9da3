/*
 * Holds the per-node outcome of a parameter update, together with any ParameterNodeException
 * errors. Fill matches each updated node to the vehicle's node of the same Id, then matches its
 * parameters by code and clears the changed flag on the vehicle's own parameter objects. The
 * indexers find an update by node id or by position, and the typed Contains forwards to the
 * interface version's linear scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using IResults = Torronix.ApciPlus.Architecture.Results.IResults;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class ParameterUpdateResults : GenericResultsWithErrors<UpdateNode, ParameterNodeException>, IParameterUpdateResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterUpdateResults)));

        public ParameterUpdateResults(IList<UpdateNode> results)
            : base(results)
        {
        }

        public ParameterUpdateResults(IList<UpdateNode> results, List<ParameterNodeException> errors)
            : base(results, errors)
        {
        }

        public void Fill(IVehicle vehicle)
        {
            foreach (IUpdateNode node in list)
            {
                // Updated nodes that have no node with an equal Id in the vehicle are skipped
                // silently.
                INode vehicleNode = vehicle.Nodes.FirstOrDefault(x => x.Id.Equals(node.NodeId));
                if (vehicleNode != null)
                {
                    foreach (IParameter parameter in node.Parameters)
                    {
                        // Parameters are matched on Id.Code alone, so the first vehicle parameter
                        // whose code matches is chosen.
                        IParameter vehicleParameter = vehicleNode.Parameters.FirstOrDefault(x => x.Id.Code.Equals(parameter.Id.Code));
                        if (vehicleParameter != null)
                        {
                            // The flag is cleared on the vehicle's parameter, not on the parameter
                            // carried in the update.
                            vehicleParameter.ResetChanged();
                        }
                    }
                }
            }
        }

        IUpdateNode IParameterUpdateResults.this[INodeId nodeId]
        {
            get
            {
                // The type check guards the cast to Tea2PlusNodeId on the next line.
                Check.IsValidType.Require(log, nodeId, typeof(Tea2PlusNodeId), "nodeId");
                return this[(Tea2PlusNodeId)nodeId];
            }
        }

        public UpdateNode this[Tea2PlusNodeId nodeId]
        {
            get
            {
                // This scans in list order and takes the first update whose NodeId equals nodeId.
                UpdateNode result = list.FirstOrDefault(u => u.NodeId.Equals(nodeId));
                if (result != null)
                {
                    return result;
                }

                // A missing node throws IndexOutOfRangeException through log.Error instead of
                // returning null.
                throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", nodeId)));
            }
        }

        IUpdateNode IParameterUpdateResults.this[int index]
        {
            // This resolves to the class's int indexer, because the explicit member cannot be
            // reached through this.
            get { return this[index]; }
        }

        bool IParameterUpdateResults.Contains(INodeId nodeId)
        {
            // Any INodeId is accepted here, and the result is false when no update matches.
            return list.FirstOrDefault(t => t.NodeId.Equals(nodeId)) != null;
        }

        public bool Contains(Tea2PlusNodeId nodeId)
        {
            return ((IParameterUpdateResults)this).Contains(nodeId);
        }

        IEnumerator<IUpdateNode> IEnumerable<IUpdateNode>.GetEnumerator()
        {
            return list.Cast<IUpdateNode>().GetEnumerator();
        }
    }
}
