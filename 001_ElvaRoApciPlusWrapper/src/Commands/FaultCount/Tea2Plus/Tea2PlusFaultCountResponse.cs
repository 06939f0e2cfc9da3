using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultCount.Tea2Plus;

public class Tea2PlusFaultCountResponse : ITea2PlusFaultCountResponse
{
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// Holds base IFault items, not ITea2PlusFault; it starts null until assigned.
    /// </summary>
    public IReadOnlyList<IFault> Faults { get; set; } = null!;
}
