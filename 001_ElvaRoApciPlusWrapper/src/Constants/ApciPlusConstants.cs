namespace ElvaRo.ApciPlusWrapper.Constants;

/// <summary>
/// Constants the wrapper hands to the diagnostic stack at start.
/// </summary>
internal static class ApciPlusConstants
{
    /// <summary>
    /// The password the stack passes to the adapter library. The product's password is not part of
    /// these sources and none is made here: without it the adapter library refuses RP1210
    /// communication.
    /// </summary>
    internal static readonly uint[] ApciPassword = [];
}
