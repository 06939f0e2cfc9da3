/*
 * Wraps the nodes found by a node request. Fill adds every node to the vehicle without a duplicate
 * check. The explicit INodeResults indexer and enumerator expose the same list typed as INode.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2
{
    public class NodeResults : GenericResults<Tea2Node>, INodeResults
    {
        public NodeResults(IList<Tea2Node> nodeList) : base(nodeList)
        {
        }

        public void Fill(IVehicle vehicle)
        {
            foreach (Tea2Node node in list)
            {
                vehicle.Nodes.Add(node);
            }
        }

        INode INodeResults.this[int index] => list[index];

        IEnumerator<INode> IEnumerable<INode>.GetEnumerator() => list.Cast<INode>().GetEnumerator();
    }
}
