using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault
{
  public class StatusFilter : IFaultFilter, ICloneable
  {
    public StatusFilter()
    {
      SkipInactiveHealed = false;
    }

    /// <param name="statuses">Supply one or more statuses to filter with.</param>
    /// <param name="skipInactiveHealed"> Will exclude DTCs that are Inactive, but has been tested okay (healed) at least once.</param>
    public StatusFilter(IEnumerable<Status> statuses, bool skipInactiveHealed = false)
    {
      SkipInactiveHealed = skipInactiveHealed;
      Statuses.AddRange(statuses);
    }

    /// <summary>
    /// Will exclude DTCs that are both Inactive and has been tested okay (healed) at least once.
    /// </summary>
    public bool SkipInactiveHealed { get; set; }

    /// <summary>
    /// Status list to filter on
    /// </summary>
    public List<Status> Statuses { get; } = new List<Status>();

    /// <summary>
    /// ORs the status-byte bits for every requested status. An empty list gives None.
    /// </summary>
    internal DtcStatusByte DtcStatusByteCombination
    {
      get
      {
        var dtcStatus = DtcStatusByte.None;
        foreach (var status in Statuses)
        {
          switch (status)
          {
            case Status.Active:
              dtcStatus |= DtcStatusByte.TestFailed;
              break;
            case Status.Inactive:
              dtcStatus |= DtcStatusByte.ConfirmedDtc;
              // Inactive DTCs that have failed since the last clear are included unless
              // SkipInactiveHealed is set.
              if (!SkipInactiveHealed)
              {
                dtcStatus |= DtcStatusByte.TestFailedSinceLastClear;
              }
              break;
            case Status.Unidentified:
              dtcStatus |= DtcStatusByte.None;
              break;
            case Status.VerifiedOK:
              // All absorbs every other bit, so any list containing VerifiedOK yields All.
              dtcStatus |= DtcStatusByte.All;
              break;
            case Status.Undefined:
              dtcStatus |= DtcStatusByte.TestFailedThisOperationCycle
                         | DtcStatusByte.PendingDtc
                         | DtcStatusByte.TestNotCompletedSinceLastClear
                         | DtcStatusByte.TestNotCompletedThisOperationCycle
                         | DtcStatusByte.WarningIndicatorRequested;
              break;
            default:
              // Any other Status value throws.
              throw new ArgumentOutOfRangeException();
          }
        }

        return dtcStatus;
      }
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    public StatusFilter Clone()
    {
      // The clone gets its own list, so adding statuses to one does not change the other.
      return new StatusFilter(Statuses, SkipInactiveHealed);
    }
  }
}
