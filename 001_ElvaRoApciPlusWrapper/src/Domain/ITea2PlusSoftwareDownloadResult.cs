using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Software download result.
/// </summary>
public interface ITea2PlusSoftwareDownloadResult : ISoftwareDownloadResults, IProgrammingResults
{
    /// <summary>
    /// Bootload results.
    /// </summary>
    IProgrammingResults BootloaderResults { get; }
}
