/*
 * Abstracts one way of fetching files: opening a download stream that resumes at a byte offset,
 * checking length and checksum, testing the cache, resolving file information, and opening or
 * sizing stored copies.
 */
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;

namespace ElvaRo.Infrastructure.Interfaces.Fido;

internal interface IDownloadStrategy
{
    DirectoryInfo StorageFolder { get; }

    Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string url);

    bool IsChecksumValid(Stream stream, long expectedStreamLength, uint? expectedCheckSum);

    bool IsFileCached(FidoFile fidoFile);

    IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds);

    Stream GetFileStream(string fileId, string destinationName);

    long GetFileSize(string fileId, string destinationName);
}
