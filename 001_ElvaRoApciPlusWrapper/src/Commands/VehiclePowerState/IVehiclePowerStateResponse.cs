/*
 * Progress response with the vehicle power state, an optional ready flag, two Dsr bytes and a
 * reason text.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState;

public interface IVehiclePowerStateResponse : IProgressResponse
{
    IVehiclePowerState VehiclePowerState { get; }
    bool? ReadyToCommunicate { get; }
    byte DsrHasBeenDown { get; }
    byte Dsr { get; }
    string Reason { get; }
}
