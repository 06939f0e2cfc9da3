using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// The result of a <see cref="ParameterUpdate"/>.
    /// </summary>
    /// <remarks>
    /// The indexer takes a Tea2NodeId as a parameter.
    /// </remarks>

    public class ParameterUpdateResults : GenericResultsWithErrors<UpdateNode, ParameterNodeException>,
        Architecture.Results.IParameterUpdateResults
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

        /// <summary>
        /// Resets the changed state of the parameters in the vehicle object that match those
        /// that were sent out.
        /// </summary>
        /// <param name="vehicle"></param>
        public void Fill(Architecture.Entities.IVehicle vehicle)
        {
            // If we don't have this node just skip it, no way to store it.
            foreach (Architecture.Results.IUpdateNode updateNode in list)
            {
                // A result node that has no match in the vehicle is skipped.
                INode node = vehicle.Nodes.FirstOrDefault(x => x.Id.Equals(updateNode.NodeId));
                if (node != null)
                {
                    foreach (IParameter argument in updateNode.Parameters)
                    {
                        // Parameters are matched by code alone. The changed flag is reset only on
                        // the first match, and a missing code is ignored.
                        node.Parameters.FirstOrDefault(x => x.Id.Code.Equals(argument.Id.Code))?
                            .ResetChanged();
                    }
                }
            }
        }

        #region IParameterErrors Members

        Architecture.Results.IUpdateNode Architecture.Results.IParameterUpdateResults.this[Architecture.Entities.INodeId nodeId]
        {
            get
            {
                // The id must be a Tea2NodeId; any other type fails the check before the cast.
                Check.IsValidType.Require(log, nodeId, typeof(Tea2NodeId), "nodeId");
                return this[(Tea2NodeId)nodeId];
            }
        }

        public UpdateNode this[Tea2NodeId nodeId]
        {
            get
            {
                // When several results share a node id, the first one is returned.
                UpdateNode result = list.FirstOrDefault(u => u.NodeId.Equals(nodeId));

                if (result != null) {
                    return result;
                }

                // A missing node throws instead of returning null. Call Contains first to avoid
                // this.
                throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", nodeId)));
            }
        }

        Architecture.Results.IUpdateNode Architecture.Results.IParameterUpdateResults.this[int index]
        {
            get
            {
                return base[index];
            }
        }

        bool Architecture.Results.IParameterUpdateResults.Contains(Architecture.Entities.INodeId nodeId)
        {
            return list.FirstOrDefault(t => t.NodeId.Equals(nodeId)) != null;
        }

        public bool Contains(Tea2NodeId nodeId)
        {
            // This goes through the interface method, so both lookups use the same Equals-based
            // matching.
            return ((Architecture.Results.IParameterUpdateResults)this).Contains(nodeId);
        }

        #endregion

        #region IEnumerable<IUpdateNode> Members

        /// <summary>
        /// Exposes the enumerator, which supports a simple iteration over the existing results.
        /// </summary>
        /// <returns>
        /// An IEnumerator that can be used to iterate through the results.
        /// </returns>
        IEnumerator<Architecture.Results.IUpdateNode> IEnumerable<Architecture.Results.IUpdateNode>.GetEnumerator()
        {
            return list.Cast<Architecture.Results.IUpdateNode>().GetEnumerator();
        }

        #endregion

    }
}
