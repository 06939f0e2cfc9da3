namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;

/// <summary>
/// Adds no members; it is the distinct Tea2 power state response type.
/// </summary>
public interface ITea2VehiclePowerStateResponse : IVehiclePowerStateResponse
{
}
