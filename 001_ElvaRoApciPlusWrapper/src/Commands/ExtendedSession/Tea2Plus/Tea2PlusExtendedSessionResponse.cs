using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;

/// <summary>
/// Extended session produces no data, so only progress, cancellation and error are exposed.
/// </summary>
public class Tea2PlusExtendedSessionResponse : ITea2PlusExtendedSessionResponse
{
    public uint Progress { get; set; }

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException? Error { get; set; }
}
