namespace ElvaRo.Core.ValueObjects.FaultAggregate;

/// <summary>
/// Power state of a vehicle.
/// </summary>
public interface IVehiclePowerState
{
}
