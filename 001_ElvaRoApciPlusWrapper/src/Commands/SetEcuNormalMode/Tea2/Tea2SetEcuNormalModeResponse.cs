using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;

public class Tea2SetEcuNormalModeResponse : ITea2SetEcuNormalModeResponse
{
    public uint Progress { get; set; }

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// Nullable, so it stays null when no login status value was set.
    /// </summary>
    public bool? LoginStatusUnknown { get; set; }
}
