namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Result codes of the adapter's admin functions.
/// </summary>
internal static class UwaConst
{
    /// <summary>
    /// The call succeeded.
    /// </summary>
    internal const short UWA_OK = 0;
}
