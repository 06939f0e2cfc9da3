/*
 * Shared base for the download strategies: it holds the download options, logger, CRC-32 service
 * and the local storage folder. IsFileCached finds a cached copy by id or destination name,
 * removes superseded or mismatching copies, and accepts a copy only when both size and CRC match.
 * SendRetriableHttpRequest lets subclasses send HTTP requests with bounded retries. GetFileStream
 * and GetFileSize resolve local files by suffix match.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Interfaces.Fido;
using System.Net.Http.Headers;

namespace ElvaRo.Infrastructure.Services.Fido;

internal abstract class DownloadStrategyBase : IDownloadStrategy
{
    protected readonly DownloadOptions DownloadOptions;
    protected readonly ILogService Logger;
    private readonly ICrc32Service crc32Service;

    protected DownloadStrategyBase(DownloadOptions downloadOptions, ILogService logger, ICrc32Service crc32Service)
    {
        ArgumentNullException.ThrowIfNull(downloadOptions);
        ArgumentNullException.ThrowIfNull(logger);
        ArgumentNullException.ThrowIfNull(crc32Service);

        DownloadOptions = downloadOptions;
        Logger = logger;
        this.crc32Service = crc32Service;
        StorageFolder = downloadOptions.StorageDirectory;
    }

    /// <summary>
    /// Starts as the options' StorageDirectory; subclasses may replace it, and the cache checks and
    /// GetFileSize read this property.
    /// </summary>
    public DirectoryInfo StorageFolder { get; protected set; }

    public virtual bool IsFileCached(FidoFile fidoFile)
    {
        // CleanFileName turns path separators into wildcards, so an id "maps/eu.bin" becomes the
        // pattern "*maps*eu.bin". The search covers all subfolders and takes the first hit.
        var cachedFileById = StorageFolder.GetFiles("*" + CleanFileName(fidoFile.Id), SearchOption.AllDirectories).FirstOrDefault();
        var cachedFileByName = string.IsNullOrWhiteSpace(fidoFile.DestinationName)
            ? null
            : StorageFolder.GetFiles("*" + CleanFileName(fidoFile.DestinationName), SearchOption.AllDirectories).FirstOrDefault();

        if (cachedFileById == null && cachedFileByName == null)
        {
            return false;
        }

        // Return the file that's still named correctly. Delete file that still uses old name.
        if (cachedFileById != null && cachedFileByName != null && fidoFile.Id != fidoFile.DestinationName)
        {
            // When id and destination name are equal both searches hit the same file, so deletion
            // only happens when they differ. The copy under the id is then treated as the
            // superseded one.
            File.Delete(cachedFileById.FullName);
        }

        var cachedFile = cachedFileByName ?? cachedFileById;

        // A size match alone is not enough; without an expected checksum this branch cannot return
        // true, so the file is deleted below.
        if (fidoFile.Size == cachedFile.Length)
        {
            if (fidoFile.Crc32Checksum.HasValue)
            {
                // The stream comes from the virtual GetFileStream, so a subclass override decides
                // which file is actually hashed. The using disposes it before any deletion below.
                using var cachedStream = GetFileStream(fidoFile.Id, fidoFile.DestinationName);
                if (IsChecksumValid(cachedStream, fidoFile.Size, fidoFile.Crc32Checksum))
                {
                    return true;
                }
            }
        }

        // Delete file if size or checksum does not match.
        File.Delete(cachedFile.FullName);
        return false;
    }

    /// <summary>
    /// Fails fast on a length mismatch or a missing expected checksum before computing the CRC.
    /// Reading Length requires a stream that reports its length.
    /// </summary>
    public virtual bool IsChecksumValid(Stream stream, long expectedStreamLength, uint? expectedCheckSum)
    {
        if (stream.Length != expectedStreamLength)
        {
            return false;
        }

        if (!expectedCheckSum.HasValue)
        {
            return false;
        }

        var checksum = crc32Service.ComputeChecksum(stream);
        return checksum == expectedCheckSum.Value;
    }

    public abstract Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string url);

    public abstract IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds);

    /// <summary>
    /// The request factory is invoked on every attempt because an HttpRequestMessage cannot be sent
    /// twice. A non-success status is turned into a FidoException inside the try, so it is logged
    /// and stored like a transport failure. Server-side errors keep retrying; other statuses stop
    /// after the current attempt. Example: with MaxRetryAttempts 3, three 503 responses end by
    /// throwing the third FidoException, while a 404 ends after one attempt.
    /// </summary>
    protected HttpResponseMessage SendRetriableHttpRequest(HttpClient httpClient, Func<HttpRequestMessage> request, string fileId, HttpCompletionOption option = HttpCompletionOption.ResponseContentRead)
    {
        Exception caughtException = null;
        var retry = true;

        for (int attempt = 0; attempt < DownloadOptions.MaxRetryAttempts && retry; attempt++)
        {
            try
            {
                var httpRequest = request();
                Logger.Trace($"Send HTTP request for {httpRequest.RequestUri}. Attempt #{attempt + 1}.");
                // Blocks synchronously on the async send; the option decides whether the body is
                // buffered before returning.
                var response = httpClient.SendAsync(httpRequest, option).ConfigureAwait(false).GetAwaiter().GetResult();
                Logger.Trace($"HTTP response. [{(int)response.StatusCode}]");

                if (response.IsSuccessStatusCode)
                {
                    return response;
                }

                if (!response.IsServerSideError())
                {
                    // Do not retry in case of client-side errors.
                    retry = false;
                }

                // The body is read as gzip text and carried in the exception as the server's error
                // message.
                var errorMessage = response.ReadAsGzipStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                throw new FidoException(
                    $@"StatusCode:'{response.StatusCode}' FileId: '{fileId}' URL:'{httpRequest.RequestUri}'",
                    errorMessage,
                    fileId);
            }
            catch (Exception ex)
            {
                Logger.Error($"Error occurred when sending HTTP request. {ex.CreateReport()}");
                caughtException = ex;
            }
        }

        // The last stored failure is rethrown; the final FidoException is only reached when no
        // attempt ran, for example when MaxRetryAttempts is zero or less.
        if (caughtException != null)
        {
            throw caughtException;
        }

        throw new FidoException("Unable to retrieve HTTP response after several retries.", "No response from server");
    }

    /// <summary>
    /// Searches only the top level of the options' StorageDirectory, not StorageFolder. A blank id
    /// throws ArgumentException, and no suffix match throws FidoFileNotFoundException.
    /// </summary>
    private FileInfo GetFileInfo(string fileId)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(fileId);

        var fileInfo = DownloadOptions.StorageDirectory.GetFiles("*" + fileId).FirstOrDefault();
        if (fileInfo != null)
        {
            return fileInfo;
        }

        throw new FidoFileNotFoundException(fileId, DownloadOptions.StorageDirectory);
    }

    public virtual Stream GetFileStream(string fileId, string destinationName)
    {
        // The destination name takes precedence whenever it is non-blank.
        var fileNameToUse = string.IsNullOrWhiteSpace(destinationName) ? fileId : destinationName;
        var fileInfo = GetFileInfo(fileNameToUse);
        return File.OpenRead(fileInfo.FullName);
    }

    public virtual long GetFileSize(string fileId, string destinationName)
    {
        // Tries a top-level suffix match on the id first, then on the destination name. When
        // neither matches it throws, naming only the id.
        var length = StorageFolder.GetFiles("*" + fileId).FirstOrDefault()?.Length;
        if (length != null)
        {
            return length.Value;
        }

        length = !string.IsNullOrWhiteSpace(destinationName)
            ? StorageFolder.GetFiles("*" + destinationName).FirstOrDefault()?.Length
            : null;
        if (length != null)
        {
            return length.Value;
        }

        throw new FidoFileNotFoundException(fileId, StorageFolder);
    }

    /// <summary>
    /// Blank input gives null, and the attribute tells nullable analysis that non-null input gives
    /// a non-null result.
    /// </summary>
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("fileName")]
    private static string CleanFileName(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
        {
            return null;
        }

        return fileName.Replace("\\", "*").Replace("/", "*");
    }

    /// <summary>
    /// Every request built here asks for HTTP/2; the two overloads differ only in taking the URL as
    /// a string or a Uri.
    /// </summary>
    protected static HttpRequestMessage CreateHttpRequestMessage(HttpMethod method, string url)
    {
        var request = new HttpRequestMessage(method, url)
        {
            Version = new Version(2, 0)
        };

        return request;
    }

    protected static HttpRequestMessage CreateHttpRequestMessage(HttpMethod method, Uri url)
    {
        var request = new HttpRequestMessage(method, url)
        {
            Version = new Version(2, 0)
        };

        return request;
    }
}
