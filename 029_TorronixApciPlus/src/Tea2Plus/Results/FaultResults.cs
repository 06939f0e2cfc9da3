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

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    /// <summary>
    /// Faults read from the vehicle, plus any per-fault errors gathered while reading them.
    /// </summary>
    public class FaultResults : GenericResultsWithErrors<Tea2PlusFault, FaultException>, IFaultResults
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FaultResults)));

        public FaultResults(IList<Tea2PlusFault> faults) : base(faults)
        {
        }

        public FaultResults(IList<Tea2PlusFault> faults, List<FaultException> errors) : base(faults, errors)
        {
        }

        /// <summary>
        /// Unlike the node fill, this does not check the gathered errors, so faults are added even
        /// when some failed.
        /// </summary>
        public void Fill(IVehicle vehicle)
        {
            foreach (Tea2PlusFault fault in list)
            {
                // A duplicate aborts the fill part way: faults before it stay added to the
                // vehicle.
                if (vehicle.Faults.Contains(fault))
                {
                    string text = $"Fault {fault} already exists in vehicle {vehicle}.";
                    throw log.Error(new ArgumentException(text));
                }

                vehicle.Faults.Add(fault);
            }
        }

        public void Fill(INode node)
        {
            // Any gathered error stops the node fill before a single fault is added.
            CheckStatus();

            foreach (Tea2PlusFault fault in list)
            {
                if (node.Faults.Contains(fault))
                {
                    string text = $"Fault {fault} already exists in node {node}.";
                    throw log.Error(new ArgumentException(text));
                }

                node.Faults.Add(fault);
            }
        }

        private void CheckStatus()
        {
            if (errors.Count > 0)
            {
                // All gathered errors travel together in one exception so none is lost.
                throw log.Error(new FillException(errors.Cast<Exception>()));
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusFault of the IFault defined by the given DOID
        /// </summary>
        /// <param name="doid">DOID of the IFault to get</param>
        /// <returns>IDTC of the DOID</returns>
        IFault IFaultResults.this[string doid]
        {
            get
            {
                Check.IsValidType.Require(log, doid, typeof(string), "doid");

                return this[doid];
            }
        }

        /// <summary>
        /// Indexer to get Tea2PlusFault of the IFault defined by the given DOID
        /// </summary>
        /// <param name="doid">DOID of the IFault to get</param>
        /// <returns>Tea2PlusFault of the DOID</returns>
        public Tea2PlusFault this[string doid]
        {
            get
            {
                // Matching is by DOID; the first fault with that DOID is returned.
                Tea2PlusFault result = list.FirstOrDefault(f => f.Doid.Equals(doid));

                if (result != null)
                {
                    return result;
                }

                throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", doid)));
            }
        }

        /// <summary>
        /// IFaultResults index getter
        /// </summary>
        /// <param name="index">the index of IFault to get</param>
        /// <returns>IFault at the given index in results</returns>
        IFault IFaultResults.this[int index]
        {
            get { return list[index]; }
        }

        /// <summary>
        /// Looks up by node id, not DOID, so it answers whether any fault belongs to that node.
        /// </summary>
        bool IFaultResults.Contains(INodeId nodeId)
        {
            return list.FirstOrDefault(t => t.NodeId.Equals(nodeId)) != null;
        }

        /// <summary>
        /// Checks whether there is handle to a Tea2PlusFault with the given Id
        /// </summary>
        /// <param name="nodeId">identifier of a Tea2PlusFault</param>
        /// <returns>true if there is a Tea2PlusFault with the given Id, false if not</returns>
        public bool Contains(Tea2PlusNodeId nodeId)
        {
            return ((IFaultResults)this).Contains(nodeId);
        }

        IEnumerator<IFault> IEnumerable<IFault>.GetEnumerator()
        {
            foreach (IFault result in list)
            {
                yield return result;
            }
        }
    }
}
