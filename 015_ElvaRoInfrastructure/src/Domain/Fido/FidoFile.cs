/*
 * Immutable description of one file to fetch: its identifier, byte size, optional CRC-32 value and
 * local name, and a download URL.
 */
namespace ElvaRo.Infrastructure.Domain.Fido;

public sealed class FidoFile
{
    public string Id { get; }

    public long Size { get; }

    public uint? Crc32Checksum { get; }

    public string? DestinationName { get; }
    public string DownloadUrl { get; }

    public FidoFile(
        string id,
        long size,
        uint? crc32Checksum = null,
        string? destinationName = null,
        string? downloadUrl = null)
    {
        this.Id = id;
        this.Size = size;
        this.Crc32Checksum = crc32Checksum;
        this.DestinationName = destinationName;
        // A missing URL becomes an empty string, so DownloadUrl is never null even when the
        // argument is.
        this.DownloadUrl = downloadUrl ?? string.Empty;
    }
}
