namespace ElvaRo.Core.Domain;

/// <summary>
/// Where and how files, concepts and caches are downloaded and kept.
/// </summary>
public class DownloadOptions
{
    public DirectoryInfo StorageDirectory { get; set; } = null!;

    public DirectoryInfo CacheBaseDirectory { get; set; } = null!;

    public DirectoryInfo ConceptsDirectory { get; set; } = null!;

    public string ConceptsSchemaVersion { get; set; } = string.Empty;

    public string FidoServerUrl { get; set; } = string.Empty;

    public TimeSpan Timeout { get; set; }

    public int MaxRetryAttempts { get; set; }
}
