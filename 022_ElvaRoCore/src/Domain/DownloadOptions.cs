namespace ElvaRo.Core.Domain;

/// <summary>
/// Settings of the file downloads (FIDO server, storage and cache folders) and of the concepts,
/// which are written under ConceptsDirectory.
/// </summary>
public class DownloadOptions
{
    public string FidoServerUrl { get; set; } = default!;

    public DirectoryInfo StorageDirectory { get; set; } = default!;

    public DirectoryInfo CacheBaseDirectory { get; set; } = default!;

    public DirectoryInfo ConceptsDirectory { get; set; } = default!;

    public string ConceptsSchemaVersion { get; set; } = default!;

    /// <summary>
    /// Read timeout of a download stream.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

    /// <summary>
    /// Attempts of a download request; zero sends none.
    /// </summary>
    public int MaxRetryAttempts { get; set; } = 3;
}
