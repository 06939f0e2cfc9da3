using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;

/// <summary>
/// Narrows faults to ITea2PlusFault; the IFault view comes from IFaultResponse&lt;T&gt;.
/// </summary>
public interface ITea2PlusFaultResponse : IFaultResponse<ITea2PlusFault>
{
}
