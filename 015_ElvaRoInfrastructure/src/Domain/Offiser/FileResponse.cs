/*
 * One downloadable file: checksum as text, URL with UTC expiry, identifier, zip flag and byte
 * size.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class FileResponse
{
    public string Crc32Checksum { get; set; }

    public string DownloadUrl { get; set; }

    public DateTime ExpirationDateUtc { get; set; }

    public string FileId { get; set; }

    public bool IsZipped { get; set; }

    public long Size { get; set; }
}
