/*
 * Holds the single URL that a file can be downloaded from.
 */
namespace ElvaRo.Infrastructure.Domain.Fido.RestFido;

internal class DownloadResponse
{
    public string DownloadUrl { get; set; }
}
