/*
 * Turns the DTC-and-counter records read from one node into prefailed DTC entries and exposes them
 * as an indexable, countable sequence. Filling a Tea2Plus node empties the node's prefailed DTC
 * table and then refills it from these entries, so the table holds only this read. The vehicle
 * overload of Fill is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using System.Linq;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class PrefailedDtcsResults : IPrefailedDtcsResults
    {
        private readonly List<IPrefailedDtc> prefailedDtcs;

        public PrefailedDtcsResults(Tea2PlusNodeId id, DTCandCounter[] dtcAndCounter)
        {
            // Every record is wrapped with the same node id, and the order is kept; a null array
            // makes Select throw ArgumentNullException.
            prefailedDtcs = dtcAndCounter.Select(dac => (IPrefailedDtc)new PrefailedDtc(id, dac)).ToList();
        }
        public IEnumerator<IPrefailedDtc> GetEnumerator()
        {
            return prefailedDtcs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return prefailedDtcs.Count; }
        }

        /// <summary>
        /// This overload always throws NotSupportedException.
        /// </summary>
        [Obsolete("Not Supported,Implemented due to Interface")]
        public void Fill(IVehicle vehicle)
        {
            throw new NotSupportedException("Not Supported,Implemented due to Interface");
        }

        public IPrefailedDtc this[int index]
        {
            get
            {
                // An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException from the
                // list.
                return prefailedDtcs[index];
            }
        }

        void IPrefailedDtcsResults.Fill(INode node)
        {
            // The as cast yields null for any INode that is not a Tea2PlusNode, so the typed Fill
            // then throws ArgumentException.
            Fill(node as Tea2PlusNode);
        }

        public void Fill(Tea2PlusNode node)
        {
            if (node == null)
            {
                throw new ArgumentException();
            }

            // Clearing first drops any entries left over from earlier reads before this result's
            // entries are added.
            node.PrefailedDtcs.Clear();
            foreach (IPrefailedDtc prefailedDtc in prefailedDtcs)
            {
                node.PrefailedDtcs.Add(prefailedDtc.Dtc, prefailedDtc.FaultDetectionCounter);
            }
        }
    }
}
