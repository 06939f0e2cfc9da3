/*
 * Reads IVehicleUpdateExecutionSettings JSON into the concrete VehicleUpdateExecutionSettings
 * class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class VehicleUpdateExecutionSettingsConverter : JsonConverterBase<IVehicleUpdateExecutionSettings, VehicleUpdateExecutionSettings>
    {
    }
}
