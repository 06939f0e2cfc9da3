namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Progress information.
/// </summary>
public interface ITea2PlusSoftwareDownloadDetails
{
    /// <summary>
    /// Programming subtask.
    /// </summary>
    Tea2PlusProgrammingTask Step { get; }

    /// <summary>
    /// Total bytes downloaded.
    /// </summary>
    uint TotalBytesDownloaded { get; }
}
