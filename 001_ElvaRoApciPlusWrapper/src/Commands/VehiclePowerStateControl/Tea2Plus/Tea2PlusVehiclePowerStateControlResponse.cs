/*
 * Response to a Tea2Plus power state control command: timing parameters, a count, progress and an
 * optional wrapper error.
 */
using System;
using global::ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerStateControl.Tea2Plus;

public class Tea2PlusVehiclePowerStateControlResponse : ITea2PlusVehiclePowerStateControlResponse
{
    public global::ElvaRo.ApciPlusWrapper.Domain.ITimingParameters TimingParameters { get; set; }
    public int Count { set ; get ; }
    public uint Progress { get ; set ; }
    /// <summary>
    /// Any read of Cancelled throws NotSupportedException, so generic code must not read it from
    /// this type.
    /// </summary>
    public bool? Cancelled => throw new NotSupportedException();
    public global::ElvaRo.ApciPlusWrapper.Exceptions.ApciPlusWrapperException? Error { get ; set ; }
}
