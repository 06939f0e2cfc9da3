using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;

public class Tea2PlusFaultResponse : ITea2PlusFaultResponse
{
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// Starts null despite the non-nullable type; it must be assigned before it is read.
    /// </summary>
    public IReadOnlyList<ITea2PlusFault> Faults { get; set; } = null!;
}
