/*
 * Serves firmware files that are already in the local cache, using the StorageFolder and the
 * NonMaps folder and .fmw extension it supplies to its cache base. File information and streams
 * come straight from the files on disk. A network download stream is never produced; that call
 * always throws.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Interfaces.Fido;
using System.Net.Http;

namespace ElvaRo.Infrastructure.Services.Fido;

internal class CachedNonMapDownloadStrategy : CachedDownloadStrategyBase, ICachedNonMapDownloadStrategy
{
    /// <summary>
    /// Relative folder name returned through CacheFolder; the verbatim string keeps the backslashes
    /// literal.
    /// </summary>
    private const string nonMapsFolder = @"Tech Tool\Waf\VoSS\NonMaps";
    private const string firmwareExtension = @".fmw";

    protected override string CacheFolder { get => nonMapsFolder; }
    protected override string CachedFileExtension { get => firmwareExtension; }

    public CachedNonMapDownloadStrategy(DownloadOptions downloadOptions, ILogService logger, ICrc32Service crc32Service)
        : base(downloadOptions, logger, crc32Service) { }

    /// <summary>
    /// Always throws, so the download flow must use GetFileStream for files this strategy serves.
    /// </summary>
    public override Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string url)
    {
        throw new ProdComException("Error on FIDO service flow, GetDownloadStream should not be called for CachedNonMapDownloadStrategy");
    }

    /// <summary>
    /// Builds one entry per input in input order, each sized from the file on disk and with no
    /// checksum. A missing file makes GetFileSize throw for the whole batch.
    /// </summary>
    public override IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds)
    {
        var fileEntries = new List<FidoFile>(fileIds.Count);

        foreach (var fileId in fileIds)
        {
            var fileSize = GetFileSize(fileId.FileIdentifier, fileId.DestinationName);
            fileEntries.Add(new FidoFile(id: fileId.FileIdentifier, size: fileSize, crc32Checksum: null, destinationName: fileId.DestinationName));
        }

        return fileEntries;
    }

    public override Stream GetFileStream(string fileId, string destinationName)
    {
        // Only the file-name part of fileId is kept, so "fw/abc.fmw" resolves to
        // StorageFolder\abc.fmw; destinationName plays no part here or in GetFileSize.
        var file = Path.Combine(StorageFolder.FullName, Path.GetFileName(fileId));
        return File.OpenRead(file);
    }

    public override long GetFileSize(string fileId, string destinationName)
    {
        var file = Path.Combine(StorageFolder.FullName, Path.GetFileName(fileId));
        // Reading Length on a FileInfo for a file that is not there throws FileNotFoundException.
        return new FileInfo(file).Length;
    }
}
