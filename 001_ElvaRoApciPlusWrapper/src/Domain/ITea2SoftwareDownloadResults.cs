namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The results of a Tea2 software download.
/// </summary>
public interface ITea2SoftwareDownloadResults : ISoftwareDownloadResults
{
}
