/*
 * Request data for a Tea2 vehicle power state query: the connection, a priority and timing
 * parameters, answered by ITea2VehiclePowerStateResponse.
 */
using ElvaRo.ApciPlusWrapper.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;

using ElvaRo.ApciPlusWrapper.Interfaces;

using global::ElvaRo.ApciPlusWrapper.Domain;

using global::ElvaRo.ApciPlusWrapper.Commands;
using global::ElvaRo.ApciPlusWrapper.Interfaces;

public class Tea2VehiclePowerStateRequest : IRequest<ITea2VehiclePowerStateResponse>
{
    public IConnection Connection { get; set; }
    public int Priority { get; set; }
    public ITimingParameters TimingParameters { get; set; }
}
