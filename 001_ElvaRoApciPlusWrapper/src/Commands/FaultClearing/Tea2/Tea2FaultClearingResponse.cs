using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;

public class Tea2FaultClearingResponse : ITea2FaultClearingResponse
{
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// Starts null despite the non-nullable type; it must be assigned before it is read.
    /// </summary>
    public IReadOnlyList<IFaultClearingResult> Result { get; set; } = null!;
}
