using System;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
   /// <summary>
   /// Interface for common information of fault clearing results.
   /// </summary>
   public class FaultClearingResult : NodeStatus, IFaultClearingResult
   {
      /// <summary>
      /// Error is null when the node was cleared without error.
      /// </summary>
      internal FaultClearingResult(Tea2PlusNodeId nodeId, Exception error)
         : base(nodeId, error)
      { }

      /// <summary>
      /// Gets the negative responses if any
      /// </summary>
      public Iso14229NegativeResponseExceptions NegativeResponses { get; internal set; }
   }
}
