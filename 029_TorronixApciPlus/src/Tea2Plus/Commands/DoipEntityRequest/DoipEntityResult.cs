using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

/// <summary>
/// Entities enriched with status and power mode looked up by IP, and grouped into vehicles on
/// request.
/// </summary>
internal class DoipEntityResult : GenericResults<IDoipEntity>, IDoipEntityResults
{
    private List<IDoipVehicle> _gidList = null!;
    private List<IDoipVehicle> _vinList = null!;
    private List<IDoipVehicle> _garbageList = null!;
    internal DoipEntityResult(IList<IDoipEntity> results, IDictionary<IPAddress, DoipEntityStatusResponse>? statusResults,
      IDictionary<IPAddress, DiagnosticPowerModeInformationResponse>? powerModeInformationResponses)
      : base(results)
    {
      // Every element must be a DoipEntity or the cast throws.
      foreach (DoipEntity doipEntity in list!)
      {
        SearchForStatusAndAddIfFound(statusResults, doipEntity);
        SearchForPowerModeAndAddIfFound(powerModeInformationResponses, doipEntity);
      }
    }

  private static void SearchForPowerModeAndAddIfFound(IDictionary<IPAddress, DiagnosticPowerModeInformationResponse>? powerModeInformationResponses, DoipEntity doipEntity)
  {
      if (powerModeInformationResponses != null)
      {
        var powerModeInformationResponse =
          powerModeInformationResponses.SingleOrDefault(s => s.Key.Equals(doipEntity.Ip));
        // With no match, SingleOrDefault returns a default pair whose Key is null.
        if (powerModeInformationResponse.Key != null
          && powerModeInformationResponse.Value != null)
        {
          doipEntity.PowerMode = powerModeInformationResponse.Value.DiagnosticPowerMode;
        }
      }
    }

  private static void SearchForStatusAndAddIfFound(IDictionary<IPAddress, DoipEntityStatusResponse>? statusResults, DoipEntity doipEntity)
  {
      if (statusResults != null)
      {
        var statusResposeKeyValuePair = statusResults.SingleOrDefault(s => s.Key.Equals(doipEntity.Ip));
        if (statusResposeKeyValuePair.Key != null &&
            statusResposeKeyValuePair.Value != null)
        {
          doipEntity.Status = new EntityStatus(statusResposeKeyValuePair.Value);
        }
      }
    }

  /// <summary>
  /// Rebuilds all lists on each call. The result lists Gid groups first, then VIN groups, then each
  /// unsynchronized entity as its own vehicle.
  /// </summary>
  public IEnumerable<IDoipVehicle> GetDoipVehicles()
  {
    _gidList = [];
    _vinList = [];
    _garbageList = [];
    foreach (var doipEntity in list!)
    {
      if (doipEntity.Synchronized.HasValue)
      {         
        if (doipEntity.Synchronized == 0)
        {
          // gid and vin will be set to FFFFFFFFFFFFFF and FFFFFFFFFFFFFFFF respectively in this case
          AddByGid(doipEntity);        
        }
        else if (doipEntity.Gid != null)
        {
          // if we have a Gid that is not FFFFFFFFFFFFFF, then this device is in master mode (or runlocked)  but it has no valid vin
          AddByGid(doipEntity);
        }
        else
        {
          // a device in andpointaddress mode,or a runlocked device with a valid vin
          AddByVin(doipEntity);
        }
      }
      else
          // a nrc 5 has results in local or a status message from a gateway  
          // or a device in paired mode (but the master is not responding to inquiry request) 
      {
        AddToGarbage(doipEntity);
      }
    }

    // The returned list is _gidList itself, with the others appended.
    _gidList.AddRange(_vinList);
    _gidList.AddRange(_garbageList);

    return _gidList;
  }

  private void AddToGarbage(IDoipEntity doipEntity)
  {
    _garbageList.Add(new DoipVehicle(doipEntity));
  }

  private void AddByVin(IDoipEntity doipEntity)
  {
    // A VIN group is created only when none matches, so at most one exists per VIN. A null Vin
    // never matches and always starts a new vehicle.
    if (_vinList.SingleOrDefault(dev => (dev.Vin?.Equals(doipEntity.Vin) == true)) is DoipVehicle vehicle)
    {
      vehicle.Add(doipEntity);
    }
    else
    {
      _vinList.Add(new DoipVehicle(doipEntity));
    }
  }

  private void AddByGid(IDoipEntity doipEntity)
  {
    // A null Gid never matches, so each such entity becomes its own vehicle.
    if (_gidList.SingleOrDefault(dev => (dev.Gid?.Equals(doipEntity.Gid) == true)) is DoipVehicle vehicle)
    {
      vehicle.Add(doipEntity);
    }
    else
    {
      _gidList.Add(new DoipVehicle(doipEntity));
    }
  }
}
