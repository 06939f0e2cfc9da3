namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The results of a software download.
/// </summary>
public interface ISoftwareDownloadResults
{
}
