using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A class to hold results from broadcast control command
    /// </summary>
    public class BroadcastControlResults : GenericResultsWithErrors<Tea2Node, BroadcastControlException>, IBroadcastControlResults
    {
        private static readonly DoubleLog log = new DoubleLog(typeof(BroadcastControlResults));


        /// <summary>
        /// Should broadcast has been enabled or not
        /// </summary>
        public bool EnableBroadcast { get; private set; }

        /// <summary>
        /// Indexes only the succeeded nodes, not the errors.
        /// </summary>
        INode IBroadcastControlResults.this[int index] => this.list[index];

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="okList">List of succeeded nodes</param>
        /// <param name="errorList">List of errors</param>
        /// <param name="enableBroadcast">Should broadcast have been enabled or not</param>
        public BroadcastControlResults(List<Tea2Node> okList, List<BroadcastControlException> errorList, bool enableBroadcast)
            : base(okList, errorList)
        {
            EnableBroadcast = enableBroadcast;
        }

        /// <summary>
        /// Does nothing; the results carry no data to copy into a vehicle.
        /// </summary>
        public void Fill(IVehicle vehicle)
        {
           return;
        }

        IEnumerator<INode> IEnumerable<INode>.GetEnumerator() => this.list.Cast<INode>().GetEnumerator();
    }
}
