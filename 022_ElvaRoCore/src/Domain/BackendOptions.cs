namespace ElvaRo.Core.Domain;

/// <summary>
/// Settings of the backend API that the infrastructure calls (HTTP services, file distribution,
/// the remote logger); the program fills them from its command line.
/// </summary>
public class BackendOptions
{
    public string ApiEndpointUrl { get; set; } = default!;

    public string? AzureSubscriptionKey { get; set; }

    public string? DorderaSuiteId { get; set; }

    /// <summary>
    /// Attempts of a backend request when the caller gives none.
    /// </summary>
    public byte Retries { get; set; } = 3;
}
