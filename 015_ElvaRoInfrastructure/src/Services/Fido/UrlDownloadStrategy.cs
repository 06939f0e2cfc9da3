/*
 * Handles files whose identifier is itself a URL. GetFileInformation sends one GET per file to
 * learn its size from Content-Length, and records no checksum. GetDownloadStream then fetches the
 * same URL as a stream. IsChecksumValid passes whenever no expected checksum exists, which is
 * always the case for files built here.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Interfaces.Fido;

namespace ElvaRo.Infrastructure.Services.Fido;

internal class UrlDownloadStrategy : DownloadStrategyBase, IUrlDownloadStrategy
{
    public UrlDownloadStrategy(DownloadOptions options, ILogService logger, ICrc32Service crc32Service)
        : base(options, logger, crc32Service)
    {
    }

    /// <summary>
    /// GetAwaiter().GetResult() blocks like .Result but throws the original exception rather than
    /// wrapping it in an AggregateException.
    /// </summary>
    public override Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string url)
    {
        var stream = SendRetriableHttpRequest(httpClient, () => CreateGetFileRequest(url), fileId, HttpCompletionOption.ResponseHeadersRead)
            .Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        if (stream.CanTimeout)
        {
            stream.ReadTimeout = (int)DownloadOptions.Timeout.TotalMilliseconds;
        }
        return stream;
    }

    public override IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds)
    {
        try
        {
            var fidoFiles = new List<FidoFile>(fileIds.Count);

            foreach (var fileId in fileIds)
            {
                // Here each per-file client gets DownloadOptions.Timeout as its request timeout.
                using var httpClient = new HttpClient() { Timeout = DownloadOptions.Timeout };
                // With a GET and ResponseContentRead, the whole body is downloaded before
                // ContentLength is read. ContentLength is null when the server sends no length,
                // for example with chunked transfer.
                var fileLength = SendRetriableHttpRequest(httpClient, () => CreateGetFileInformationRequest(fileId.FileIdentifier), string.IsNullOrWhiteSpace(fileId.DestinationName) ? fileId.FileIdentifier : fileId.DestinationName, HttpCompletionOption.ResponseContentRead).Content.Headers.ContentLength;
                if (!fileLength.HasValue)
                {
                    throw new FidoException($"Could not retrieve Length from '{fileId.FileIdentifier}'", "No Server Error: Client Validation Error", fileId.FileIdentifier);
                }

                // The address is also the download-address slot, which GetDownloadStream later
                // receives as its url.
                var fidoFile = new FidoFile(fileId.FileIdentifier, fileLength.Value, null, fileId.DestinationName, fileId.FileIdentifier);
                fidoFiles.Add(fidoFile);
            }

            return fidoFiles;

        }
        catch (FidoException ex)
        {
            Logger.Error($"Error occurred when retrieving file information for file [{ex.FileId}].");
            throw;
        }
        catch (Exception ex)
        {
            Logger.Error($"Error occurred when retrieving file information. {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Because files built here carry a null checksum, this returns true without reading the
    /// stream. Only a supplied checksum reaches the base check.
    /// </summary>
    public override bool IsChecksumValid(Stream stream, long expectedStreamLength, uint? expectedCheckSum)
    {
        if (!expectedCheckSum.HasValue)
        {
            return true;
        }

        return base.IsChecksumValid(stream, expectedStreamLength, expectedCheckSum);
    }


    /// <summary>
    /// The identifier is used directly as the URL, the same way CreateGetFileRequest does for
    /// downloads.
    /// </summary>
    private static HttpRequestMessage CreateGetFileInformationRequest(string url, long resumeByte = 0)
    {
        return CreateHttpRequestMessage(HttpMethod.Get, url);
    }


    private static HttpRequestMessage CreateGetFileRequest(string url)
    {
        return CreateHttpRequestMessage(HttpMethod.Get, url);
    }

}
