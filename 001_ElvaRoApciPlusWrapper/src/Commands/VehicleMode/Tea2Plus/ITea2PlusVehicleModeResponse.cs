/*
 * Progress response listing the vehicle mode results for Tea2Plus.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleMode.Tea2Plus;

public interface ITea2PlusVehicleModeResponse : IProgressResponse
{
    IReadOnlyList<IVehicleModeResult> Results { get; }
}
