/*
 * Response to a Tea2 vehicle power state query. It holds the power state, readiness, a reason, the
 * Dsr and DsrHasBeenDown bytes, progress, a cancellation flag and an optional wrapper error.
 */
using System;
using global::ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;

public class Tea2VehiclePowerStateResponse : ITea2VehiclePowerStateResponse
{
    public string? Reason { get; set; }
    public bool? ReadyToCommunicate { get; set; }
    public IVehiclePowerState VehiclePowerState { get; set; }
    public byte DsrHasBeenDown { get; set ; }
    public byte Dsr { get ; set ; }
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public global::ElvaRo.ApciPlusWrapper.Exceptions.ApciPlusWrapperException? Error { get; set; }
}
