namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;

/// <summary>
/// Adds no members; it is the distinct Tea2Plus power state response type.
/// </summary>
public interface ITea2PlusVehiclePowerStateResponse : IVehiclePowerStateResponse
{
}
