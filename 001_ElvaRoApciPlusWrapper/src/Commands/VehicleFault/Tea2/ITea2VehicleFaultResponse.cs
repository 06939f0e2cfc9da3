using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;

/// <summary>
/// Tea2 vehicle faults use the base IFault type; adds no members.
/// </summary>
public interface ITea2VehicleFaultResponse : IFaultResponse<IFault>
{
}
