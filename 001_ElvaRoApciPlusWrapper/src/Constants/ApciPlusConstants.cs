namespace ElvaRo.ApciPlusWrapper.Constants;

/// <summary>
/// Constants the wrapper hands to the diagnostic stack at start.
/// </summary>
internal static class ApciPlusConstants
{
    /// <summary>
    /// The password the stack passes to the adapter library: its 20 words, as the library reads them. The
    /// product's password is not part of these sources and none is made here: these words are zero, and
    /// the adapter library refuses RP1210 communication with them (APCI_INVALID_AUTHORIZATION).
    /// </summary>
    internal static readonly uint[] ApciPassword = new uint[20];
}
