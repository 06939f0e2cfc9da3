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
   /// Interface for results of fault clearing.
   /// </summary>
   public class FaultClearingResults : GenericResults<FaultClearingResult>, IFaultClearingResults
   {
      static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FaultClearingResults)));

      /// <summary>
      /// constructor
      /// </summary>
      /// <param name="results">list of results</param>
      public FaultClearingResults(IList<FaultClearingResult> results)
         : base(results)
      {
      }

      /// <summary>
      /// Not Supported,Implemented due to Interface
      /// </summary>
      /// <param name="vehicle">vehicle</param>
      /// <exception cref="System.NotSupportedException">Not Supported,Implemented due to Interface</exception>
      [Obsolete("Not Supported,Implemented due to Interface")]
      public void Fill(IVehicle vehicle)
      {
         throw new NotSupportedException("Not Supported,Implemented due to Interface");
      }

      IFaultClearingResult IFaultClearingResults.this[INodeId nodeId]
      {
         get
         {
            // Rejects ids that are not Tea2PlusNodeId before the cast.
            Check.IsValidType.Require(log, nodeId, typeof(Tea2PlusNodeId), "nodeId");
            return this[(Tea2PlusNodeId)nodeId];
         }
      }

      /// <summary>
      /// Indexing using node id.
      /// </summary>
      /// <param name="nodeId">Node id</param>
      /// <returns>Fault clearing result for selected node.</returns>
      public FaultClearingResult this[Tea2PlusNodeId nodeId]
      {
         get
         {
            // Returns the first match when node ids repeat, and throws IndexOutOfRangeException
            // when none matches, so use Contains first when absence is expected.
            FaultClearingResult retVal = list.FirstOrDefault(f => f.NodeId.Equals(nodeId));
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
            return list[index];
         }
      }

      bool IFaultClearingResults.Contains(INodeId nodeId)
      {
         // An INodeId of another type never matches, so this returns false instead of throwing.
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
         return list.Cast<IFaultClearingResult>().GetEnumerator();
      }
   }
}
