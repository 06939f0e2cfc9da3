/*
 * Supplies freeze-frame parameters as a read-only string map, plus the vehicle update execution
 * settings.
 */
using ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Interfaces;

public interface IElvaRoInternalDataSource
{
    IReadOnlyDictionary<string, string> GetFreezeFrameParameters();

    IVehicleUpdateExecutionSettings GetVehicleUpdateExecutionSettings();
}
