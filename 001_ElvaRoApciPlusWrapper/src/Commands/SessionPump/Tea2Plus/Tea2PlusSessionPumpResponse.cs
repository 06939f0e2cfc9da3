using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;

/// <summary>
/// The pump returns no data, so only progress, cancellation and error are exposed.
/// </summary>
public class Tea2PlusSessionPumpResponse : ITea2PlusSessionPumpResponse
{
    public uint Progress { get; set; }

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException? Error { get; set; }
}
