using System;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
   /// <summary>
   /// Interface for common information of fault clearing results.
   /// </summary>
   public class VehicleFaultClearingResult : IFaultClearingResult
   {
      /// <summary>
      /// Taken from the most recent update, so it holds the node id of whichever step was seen
      /// last.
      /// </summary>
      private Tea2PlusNodeId nodeId;

      /// <summary>
      /// Used when only the first clear took place; reset and second clear stay unset.
      /// </summary>
      internal VehicleFaultClearingResult(FaultClearingResult resultFromFirstClear)
         : this(resultFromFirstClear, (FaultClearingResult)null, null)
      {
      }

      internal VehicleFaultClearingResult(FaultClearingResult resultFromFirstClear, FaultClearingResult resultFromReset, FaultClearingResult resultFromSecondClear)
      {
         if (resultFromFirstClear != null)
         {
            UpdateResultFromFirstClear(resultFromFirstClear);
         }
         if (resultFromReset != null)
         {
            UpdateResultFromReset(resultFromReset);
         }
         if (resultFromSecondClear != null)
         {
            UpdateResultFromSecondClear(resultFromSecondClear);
         }
      }

      internal void UpdateResultFromFirstClear(FaultClearingResult result)
      {
         this.nodeId = result.NodeId;
         // Marks that this node responded to the first clear, even if the response carried an
         // error.
         IsResponseOnFirstClear = true;
         ErrorOnFirstClear = result.Error;
      }

      internal void UpdateResultFromReset(FaultClearingResult result)
      {
         this.nodeId = result.NodeId;
         ErrorOnReset = result.Error;
      }

      internal void UpdateResultFromSecondClear(FaultClearingResult result)
      {
         this.nodeId = result.NodeId;
         IsResponseOnSecondClear = true;
         ErrorOnSecondClear = result.Error;
      }

      INodeId INodable.NodeId => NodeId;

      /// <summary>
      /// Gets the Node id for corresponding node
      /// </summary>
      public Tea2PlusNodeId NodeId { get { return nodeId; } }

      /// <summary>
      /// Occurred error for this fault clearing operation.
      /// </summary>
      /// <value>Exception occurred for fault clearing operation; otherwise, null</value>
      public Exception Error
      {
         get
         {
            // Returns the earliest failing step: first clear, then reset, then second clear.
            return (ErrorOnFirstClear ?? ErrorOnReset) ?? ErrorOnSecondClear;
         }
      }

      /// <summary>
      /// Indicates whether response was received on clear operation
      /// </summary>
      public bool IsResponseOnFirstClear { get; internal set; }

      /// <summary>
      /// Error occurred for first clear fault operation
      /// </summary>
      public Exception ErrorOnFirstClear { get; private set; }

      /// <summary>
      /// Error occurred for reset fault operation
      /// </summary>
      public Exception ErrorOnReset { get; private set; }

      /// <summary>
      /// Indicates whether response was received on second clear operation
      /// </summary>
      public bool IsResponseOnSecondClear { get; internal set; }

      /// <summary>
      /// Error occurred for second clear fault operation
      /// </summary>
      public Exception ErrorOnSecondClear { get; private set; }
   }
}
