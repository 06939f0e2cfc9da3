using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    /// <summary>
    /// Units found on the vehicle, addable to the vehicle model and searchable by NodeName.
    /// </summary>
    public class NodeResults : GenericResults<Tea2PlusNode>, INodeResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(NodeResults)));

        public NodeResults(IList<Tea2PlusNode> results) : base(results)
        {
        }

        public void Fill(IVehicle vehicle)
        {
            foreach (Tea2PlusNode result in list)
            {
                // No duplicate check here, so filling twice adds every unit twice.
                vehicle.Nodes.Add(result);
            }
        }

        /// <summary>
        /// Indexer to get a Tea2PlusNode specifically identified by NodeName
        /// </summary>
        /// <param name="nodeName">NodeName to identify the Tea2PlusNode from result set</param>
        /// <returns></returns>
        public Tea2PlusNode this[NodeName nodeName]
        {
            get
            {
                // Units without a NodeName are skipped; two units with the same name make
                // SingleOrDefault throw.
                Tea2PlusNode node = list.SingleOrDefault(n => n.NodeName != null && n.NodeName.Equals(nodeName));
                if (node != null)
                {
                    return node;
                }

                IndexOutOfRangeException exception = new IndexOutOfRangeException(String.Format("{0} not found among results.", nodeName));
                // A missing name is logged as a warning, not an error, before the throw.
                log.Warn(exception);
                throw exception;
            }
        }

        /// <summary>
        /// Indexer to get a Tea2PlusNode from the INodeResults at a specified index
        /// </summary>
        /// <param name="index">the specified index to obtain the Tea2PlusNode from, max index value equals to Count - 1</param>
        /// <returns>the Tea2PlusNode at the specified index</returns>
        INode INodeResults.this[int index]
        {
            get { return list[index]; }
        }

        /// <summary>
        /// Checks whether there is handle to a Tea2PlusNode with the given NodeName
        /// </summary>
        /// <param name="nodeName">alias of a Tea2PlusNode</param>
        /// <returns>true if there is a Tea2PlusNode with the given NodeName</returns>
        public bool Contains(NodeName nodeName)
        {
            // Calls Equals on the argument, so a null nodeName throws rather than returning false.
            return list.FirstOrDefault(t => nodeName.Equals(t.NodeName)) != null;
        }

        IEnumerator<INode> IEnumerable<INode>.GetEnumerator()
        {
            foreach (Tea2PlusNode result in list)
            {
                yield return result;
            }
        }
    }
}
