/*
 * Request to apply a ControlAction to the vehicle power state over a connection, with a priority
 * and a target PowerState.
 */
using System;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerStateControl.Tea2Plus;

public class Tea2PlusVehiclePowerStateControlRequest : IRequest<ITea2PlusVehiclePowerStateControlResponse>
{
    public IConnection Connection { get ; set ; }
    public int Priority { get; set; }
    public ControlAction Action { get; set; }
    public VehiclePowerStateValue PowerState { get; set; }

}
