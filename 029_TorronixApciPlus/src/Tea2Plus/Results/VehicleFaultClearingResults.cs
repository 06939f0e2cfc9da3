/*
 * Merges the per-node outcomes of up to three fault-clearing passes (first clear, reset, second
 * clear) into one VehicleFaultClearingResult per node. It then exposes them by node id, by
 * position and by enumeration. The constructors feed CreateVehicleResults, whose output becomes
 * the list held by GenericResults, and every lookup below reads that list. Node-id lookups use
 * NodeId.Equals, and the INodeId-typed members route through the Tea2PlusNodeId ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
   /// <summary>
   /// contains result for all nodes for a vehicle wide fault clearing.
   /// </summary>
   public class VehicleFaultClearingResults : GenericResults<VehicleFaultClearingResult>, IFaultClearingResults
   {
      static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FaultClearingResults)));

      /// <summary>
      /// Used when only a first clear ran: the reset and second-clear passes get empty lists, so
      /// each entry holds only first-clear data and IsResponseOnSecondClear stays false.
      /// </summary>
      internal VehicleFaultClearingResults(IEnumerable<FaultClearingResult> resultsFromFirstClear)
         : this(resultsFromFirstClear, new List<FaultClearingResult>(), new List<FaultClearingResult>())
      {
      }

      internal VehicleFaultClearingResults(IEnumerable<FaultClearingResult> resultsFromFirstClear, IEnumerable<FaultClearingResult> resultsFromReset, IEnumerable<FaultClearingResult> resultsFromSecondClear)
         : base(CreateVehicleResults(resultsFromFirstClear, resultsFromReset, resultsFromSecondClear))
      {
      }

      /// <summary>
      /// The three passes run in fixed order, and each one either finds the node's existing entry
      /// or appends a new one, so the list keeps one entry per node in order of first appearance.
      /// Example: first clear yields A and B, reset yields C and A; the list becomes A, B, C, with
      /// A carrying both its first-clear and reset errors.
      /// </summary>
      private static IList<VehicleFaultClearingResult> CreateVehicleResults(IEnumerable<FaultClearingResult> resultsFromFirstClear, IEnumerable<FaultClearingResult> resultsFromReset, IEnumerable<FaultClearingResult> resultsFromSecondClear)
      {
         List<VehicleFaultClearingResult> retVal = new List<VehicleFaultClearingResult>();

         foreach (FaultClearingResult resultFromFirstClear in resultsFromFirstClear)
         {
            // Entries are only added when missing, so SingleOrDefault finds at most one match. A
            // node repeated within the same pass updates its entry, and the later result
            // overwrites the earlier error.
            VehicleFaultClearingResult existingVehicleResult = retVal.SingleOrDefault(f => f.NodeId.Equals(resultFromFirstClear.NodeId));
            if (existingVehicleResult == null)
            {
               retVal.Add(new VehicleFaultClearingResult(resultFromFirstClear));
            }
            else
            {
               existingVehicleResult.UpdateResultFromFirstClear(resultFromFirstClear);
            }
         }

         foreach (FaultClearingResult resultFromReset in resultsFromReset)
         {
            VehicleFaultClearingResult existingVehicleResult = retVal.SingleOrDefault(f => f.NodeId.Equals(resultFromReset.NodeId));
            if (existingVehicleResult == null)
            {
               // A node first seen on reset gets an entry whose IsResponseOnFirstClear is false.
               retVal.Add(new VehicleFaultClearingResult(null, resultFromReset, null));
            }
            else
            {
               existingVehicleResult.UpdateResultFromReset(resultFromReset);
            }
         }

         foreach (FaultClearingResult resultFromSecondClear in resultsFromSecondClear)
         {
            VehicleFaultClearingResult existingVehicleResult = retVal.SingleOrDefault(f => f.NodeId.Equals(resultFromSecondClear.NodeId));
            if (existingVehicleResult == null)
            {
               // A node that answered only the second clear gets an entry whose first-clear and
               // reset errors are null.
               retVal.Add(new VehicleFaultClearingResult(null, null, resultFromSecondClear));
            }
            else
            {
               existingVehicleResult.UpdateResultFromSecondClear(resultFromSecondClear);
            }
         }

         return retVal;
      }

      /// <summary>
      /// Not supported
      /// </summary>
      /// <param name="vehicle">vehicle</param>
      /// <exception cref="System.NotSupportedException">Not supported</exception>
      [Obsolete("Not supported")]
      public void Fill(IVehicle vehicle)
      {
         throw new NotSupportedException("Not supported");
      }

      IFaultClearingResult IFaultClearingResults.this[INodeId nodeId]
      {
         get
         {
            // Requires a Tea2PlusNodeId before casting, so other INodeId types are stopped by the
            // check instead of failing at the cast.
            Check.IsValidType.Require(log, nodeId, typeof(Tea2PlusNodeId), "nodeId");
            return this[(Tea2PlusNodeId)nodeId];
         }
      }

      /// <summary>
      /// Indexing using node id.
      /// </summary>
      /// <param name="nodeId">Node id</param>
      /// <returns>Vehicle fault clearing results for node</returns>
      public VehicleFaultClearingResult this[Tea2PlusNodeId nodeId]
      {
         get
         {
            // Returns the first match; a missing node is logged and thrown as
            // IndexOutOfRangeException instead of returning null.
            VehicleFaultClearingResult retVal = list.FirstOrDefault(f => f.NodeId.Equals(nodeId));
            if (retVal != null)
            {
               return retVal;
            }
            else
            {
               throw log.Error(new IndexOutOfRangeException(string.Format("{0} not found among results.", nodeId)));
            }
         }
      }

      IFaultClearingResult IFaultClearingResults.this[int index]
      {
         get
         {
            // Position follows the merge order built by CreateVehicleResults.
            return list[index];
         }
      }

      bool IFaultClearingResults.Contains(INodeId nodeId)
      {
         return list.FirstOrDefault(t => t.NodeId.Equals(nodeId)) != null;
      }

      /// <summary>
      /// Searches for a node id corresponding fault clearing results
      /// </summary>
      /// <param name="nodeId">Node id</param>
      /// <returns>true if found, otherwise false</returns>
      public bool Contains(Tea2PlusNodeId nodeId)
      {
         return ((IFaultClearingResults)this).Contains(nodeId);
      }

      IEnumerator<IFaultClearingResult> IEnumerable<IFaultClearingResult>.GetEnumerator()
      {
         // Cast wraps the list lazily as the interface type, so no second list is built.
         return list.Cast<IFaultClearingResult>().GetEnumerator();
      }
   }
}
