using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;

/// <summary>
/// Tea2Plus vehicle faults use ITea2PlusFault; adds no members.
/// </summary>
public interface ITea2PlusVehicleFaultResponse : IFaultResponse<ITea2PlusFault>
{
}
