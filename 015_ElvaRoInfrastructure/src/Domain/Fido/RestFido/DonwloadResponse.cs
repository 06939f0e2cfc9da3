/*
 * Carries a downloaded file's bytes, candidate URLs, optional checksum and optional size.
 */
namespace ElvaRo.Infrastructure.Domain.Fido.RestFido;

internal class DonwloadResponse
{
    public byte[] File { get; set; }

    public List<string> Urls { get; set; }

    public uint? Checksum { get; set; }

    public long? FileSize { get; set; }
}
