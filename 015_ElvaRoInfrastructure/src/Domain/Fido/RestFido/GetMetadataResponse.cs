/*
 * Describes a stored file's metadata: its id, download URL, checksum text, zip flag, download
 * count, creation and expiry times, caller and size.
 */
using System.Globalization;

namespace ElvaRo.Infrastructure.Domain.Fido.RestFido;

internal class GetMetadataResponse
{
    public string FileId { get; set; }

    public string DownloadUrl { get; set; }

    public string Crc32Checksum { get; set; }

    /// <summary>
    /// Parses the checksum text as hexadecimal on every read, so "1A" gives 26; null text gives
    /// null, and non-hex text throws.
    /// </summary>
    public uint? Checksum => Crc32Checksum != null
        ? uint.Parse(Crc32Checksum, NumberStyles.HexNumber)
        : null;

    public DateTime ExpirationDateUtc { get; set; }

    public bool IsZipped { get; set; }

    public int NumberDownloads { get; set; }

    public DateTime CreationDateUtc { get; set; }

    public string Caller { get; set; }

    public long Size { get; set; }
}
