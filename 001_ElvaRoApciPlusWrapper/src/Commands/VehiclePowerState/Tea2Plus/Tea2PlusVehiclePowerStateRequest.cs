/*
 * Request data for a Tea2Plus vehicle power state query: connection, priority and timing
 * parameters.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;

public class Tea2PlusVehiclePowerStateRequest : IRequest<ITea2PlusVehiclePowerStateResponse>
{
    public IConnection Connection { get; set; }
    public int Priority { get; set; }
    public ITimingParameters TimingParameters { get; set; }
}
