using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Db7 operations called on the path of the db7 file.
/// </summary>
internal static class Db7StringExtensions
{
    /// <summary>
    /// Unpacks the db7 file into its ".cache" folder beside it, without the lock file.
    /// </summary>
    internal static void ExtractDb7(this string db7Path)
    {
        JsonAux.ExtractDb7(db7Path, false);
    }
}
