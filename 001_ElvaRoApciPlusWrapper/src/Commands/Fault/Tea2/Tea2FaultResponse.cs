using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;

public class Tea2FaultResponse : ITea2FaultResponse
{
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// Starts null despite the non-nullable type, so it must be assigned before anyone reads it.
    /// </summary>
    public IReadOnlyList<IFault> Faults { get; set; } = null!;
}
