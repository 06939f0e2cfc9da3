using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;

/// <summary>
/// Tea2 faults use the base IFault type, unlike Tea2Plus with ITea2PlusFault.
/// </summary>
public interface ITea2FaultResponse : IFaultResponse<IFault>
{
}
