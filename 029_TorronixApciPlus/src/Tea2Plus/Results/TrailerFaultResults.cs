/*
 * Holds the trailer faults that were read, together with the errors collected while reading them,
 * and copies the faults into a vehicle's or node's fault collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class TrailerFaultResults : GenericResultsWithErrors<Tea2PlusTrailerFault, FaultException>, ITrailerFaultResults
    {
        private static readonly BothLogs _Log = new BothLogs(new DoubleLog(typeof(FaultResults)));

        public TrailerFaultResults(IList<Tea2PlusTrailerFault> faults) : base(faults)
        {
        }

        public TrailerFaultResults(IList<Tea2PlusTrailerFault> faults, List<FaultException> errors) : base(faults,errors)
        {
        }

        /// <summary>
        /// Adds the faults in list order and does not check collected errors first. A fault already
        /// in the vehicle throws a logged ArgumentException, and any faults added before it stay
        /// added.
        /// </summary>
        public void Fill(IVehicle vehicle)
        {
            foreach (Tea2PlusTrailerFault fault in list)
            {
                if (vehicle.Faults.Contains(fault))
                {
                    throw _Log.Error(new ArgumentException($"Fault {fault} already exists in vehicle {vehicle}."));
                }
                vehicle.Faults.Add(fault);
            }
        }

        public void Fill(INode node)
        {
            // Any collected error stops the fill with a FillException before any fault is added; a
            // duplicate fault then throws the same way as the vehicle overload.
            CheckStatus();
            foreach (Tea2PlusTrailerFault fault in list)
            {
                if (node.Faults.Contains(fault))
                {
                    throw _Log.Error(new ArgumentException($"Fault {fault} already exists in node {node}."));
                }
                node.Faults.Add(fault);
            }
        }

        private void CheckStatus()
        {
            if (errors.Count > 0)
            {
                throw _Log.Error(new FillException(errors));
            }
        }

        IFault ITrailerFaultResults.this[int index] => list[index];

        IEnumerator<IFault> IEnumerable<IFault>.GetEnumerator()
        {
            return list.Cast<IFault>().GetEnumerator();
        }
    }
}
