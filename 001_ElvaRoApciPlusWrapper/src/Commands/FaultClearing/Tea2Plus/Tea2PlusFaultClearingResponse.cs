using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;

public class Tea2PlusFaultClearingResponse : ITea2PlusFaultClearingResponse
{
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// Implements the narrowed Result; the base IFaultClearingResult view is supplied by the
    /// interface.
    /// </summary>
    public IReadOnlyList<ITea2PlusFaultClearingResult> Result { get; set; } = null!;
}
