namespace ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

/// <summary>
/// Only the resource name is exposed, so a report identifies its target by that name alone.
/// </summary>
public interface IVehicleReportInfo
{
    /// <summary>
    /// Gets the resource name of the target being reported (e.g., "ecu/config_file").
    /// </summary>
    string ResourceName { get; }
}
