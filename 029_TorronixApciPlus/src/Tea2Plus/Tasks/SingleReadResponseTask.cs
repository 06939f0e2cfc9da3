using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  /// <summary>
  /// A read response task which does not give a Nrc78 result when no response is given.
  /// Instead it will give a negative service confirm which can be ignored during interpretation of the results.
  /// Used for nodes which aren't required, e.g. withoutTCUDiag.
  /// </summary>
  internal class SingleReadResponseTask : ReadDataByIdentifierTask
  {
    public SingleReadResponseTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, IEnumerable<ushort> dataIdentifiers, int priority)
      : base(appLayer, sa, ta, taType, dataIdentifiers, priority)
    {      
    }

    public SingleReadResponseTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, IEnumerable<ushort> dataIdentifiers, TimingParameters timingParameters, int priority)
      : base(appLayer, sa, ta, taType, dataIdentifiers, timingParameters, priority)
    {
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
      // The base handling still records the confirm before the task is concluded.
      base.HandleConfirm(parameters);

      //Always conclude the readtask as it already works for one node;
      Conclude(TaskState.Completed);
      return false;
    }

    protected override bool HandleAppLayerEvent(TimeoutInfo info)
    {
      // No response after retries, or a missed indication after a first frame, completes the task
      // without a result, so a missing optional node does not fail it.
      if (ShouldErrorBeIgnored(info))
      {
        Conclude(TaskState.Completed);
        return false;
      }
      return base.HandleAppLayerEvent(info);
    }

    private static bool ShouldErrorBeIgnored(TimeoutInfo info)
    {
      switch (info.TimeoutType)
      {
        case TimeoutType.NoResponseAfterRetries:
        case TimeoutType.ErrorNetworkLayerMissedIndicationAfterFF:
          return true;

        default:
          return false;
      }
    }
  }
}
