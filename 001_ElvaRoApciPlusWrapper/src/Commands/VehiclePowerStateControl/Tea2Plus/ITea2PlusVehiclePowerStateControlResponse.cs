/*
 * Progress response for Tea2Plus power state control, returning timing parameters and a count.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerStateControl.Tea2Plus;

public interface ITea2PlusVehiclePowerStateControlResponse : IProgressResponse
{
    ITimingParameters TimingParameters { get; }
    int Count { get; }
}
