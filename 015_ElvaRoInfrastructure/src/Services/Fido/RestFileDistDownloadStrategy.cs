/*
 * Looks up file metadata and download addresses from a REST backend, then opens download streams
 * from those addresses. For each requested file, GetFileInformation makes two calls: a metadata
 * request for size and checksum, then a download request that returns the address. It packs these
 * into a FidoFile, whose download URL GetDownloadStream later receives. Both backend requests
 * carry a bearer token taken from headerRepository and a key header taken from backendOptions. Any
 * error while gathering information is logged and rethrown unchanged.
 */
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Domain.Fido.RestFido;
using ElvaRo.Infrastructure.Interfaces.Fido;
using System.Net;
using System.Net.Http.Headers;

namespace ElvaRo.Infrastructure.Services.Fido;

internal class RestFileDistDownloadStrategy : DownloadStrategyBase, IRestDownloadStrategy
{
    private readonly IHeaderRepository headerRepository;
    private readonly ISerializer serializer;
    private readonly BackendOptions backendOptions;

    /// <summary>
    /// Header name under which backendOptions.AzureSubscriptionKey is sent on both the metadata
    /// request and the download-address request.
    /// </summary>
    private readonly string azureSubscriptionKeyHeader = "x-dordera-application-api-key";

    public RestFileDistDownloadStrategy(DownloadOptions options, ILogService logger, ICrc32Service crc32Service, IHeaderRepository headerRepository, ISerializer serializer, BackendOptions backendOptions)
        : base(options, logger, crc32Service)
    {
        ArgumentNullException.ThrowIfNull(serializer, nameof(serializer));
        ArgumentNullException.ThrowIfNull(headerRepository, nameof(headerRepository));

        this.headerRepository = headerRepository;
        this.serializer = serializer;
        this.backendOptions = backendOptions;
    }

    /// <summary>
    /// downloadUrl is the address GetFileInformation stored in the FidoFile. ResponseHeadersRead
    /// returns once headers arrive, so the body is streamed rather than buffered. .Result blocks
    /// the calling thread, and the caller owns and must dispose the stream.
    /// </summary>
    public override Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string downloadUrl)
    {
        var stream = SendRetriableHttpRequest(httpClient, () => CreateGetFileRequest(downloadUrl), fileId, HttpCompletionOption.ResponseHeadersRead)
            .Content.ReadAsStreamAsync().Result;
      
        // Setting ReadTimeout on a stream that cannot time out throws InvalidOperationException,
        // hence the guard.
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
                using var httpClient = new HttpClient();
                // A request factory is passed rather than a message because an HttpRequestMessage
                // cannot be sent twice. The label is DestinationName, or FileIdentifier when
                // DestinationName is blank. Each file gets its own HttpClient, disposed at the end
                // of the iteration.
                var response = SendRetriableHttpRequest(httpClient, () => CreateGetFileInformationRequest(fileId.FileIdentifier), string.IsNullOrWhiteSpace(fileId.DestinationName) ? fileId.FileIdentifier : fileId.DestinationName, HttpCompletionOption.ResponseContentRead);

                var fileInformation = GetFileResponse(response);
                var fileLength = fileInformation?.Size;
                // A null metadata response and a missing Size both end here; the FidoException is
                // logged with the file id by the first catch below.
                if (!fileLength.HasValue)
                {
                    throw new FidoException($"Could not retrieve Length from '{fileId.FileIdentifier}'", "No Server Error: Client Validation Error", fileId.FileIdentifier);
                }

                // This is a second round trip per file, and its result replaces whatever
                // DownloadUrl the metadata carried.
                fileInformation.DownloadUrl = GetDownloadUrl(fileInformation);

                var fidoFile = new FidoFile(fileId.FileIdentifier, fileLength.Value, fileInformation?.Checksum, fileId.DestinationName, fileInformation?.DownloadUrl);
                fidoFiles.Add(fidoFile);
            }

            return fidoFiles;
        }
        catch (FidoException ex)
        {
            // FidoException is caught before Exception so its FileId can be logged. The bare throw
            // keeps the original stack trace.
            Logger.Error($"Error occurred when retrieving file information for file [{ex.FileId}].");
            throw;
        }
        catch (Exception ex)
        {
            Logger.Error($"Error occurred when retrieving file information. {ex.Message}");
            throw;
        }
    }

    private string GetDownloadUrl(GetMetadataResponse fileResponse)
    {
        using var httpClient = new HttpClient();
        var response = SendRetriableHttpRequest(
            httpClient, () => CreateGetDownloadUrlRequest(fileResponse.FileId),
            fileResponse.FileId, HttpCompletionOption.ResponseContentRead);

        return GetDownloadUrlFromResponse(response);
    }

    /// <summary>
    /// The body is read synchronously and deserialized as JSON, and only its DownloadUrl is used.
    /// </summary>
    private string GetDownloadUrlFromResponse(HttpResponseMessage httpResponse)
    {
        var json = httpResponse.Content.ReadAsStringAsync().Result;
        var response = serializer.DeserializeFromJson<DownloadResponse>(json);
        return response.DownloadUrl;
    }

    private GetMetadataResponse GetFileResponse(HttpResponseMessage httpResponse)
    {
        var json = httpResponse.Content.ReadAsStringAsync().Result;
        return serializer.DeserializeFromJson<GetMetadataResponse>(json);
    }

    private HttpRequestMessage CreateGetFileInformationRequest(string fileId, long resumeByte = 0)
    {
        var getMetadataUriBuilder = new UriBuilder(backendOptions.ApiEndpointUrl + "/filedist/v1/metadata");
        getMetadataUriBuilder.Query = $"fileId={fileId}";

        var httpRequest = CreateHttpRequestMessage(HttpMethod.Get, getMetadataUriBuilder.Uri);
        httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", headerRepository.Get()?.Token);
        httpRequest.Headers.Add(azureSubscriptionKeyHeader, backendOptions.AzureSubscriptionKey);

        return httpRequest;
    }

    /// <summary>
    /// This differs from the metadata request only in path and the extra downloadMode=Url
    /// parameter. The response is read as JSON carrying a DownloadUrl.
    /// </summary>
    private HttpRequestMessage CreateGetDownloadUrlRequest(string fileId)
    {
        var getDownloadUrlUriBuilder = new UriBuilder(backendOptions.ApiEndpointUrl + "/filedist/v1/download");
        getDownloadUrlUriBuilder.Query = $"fileId={fileId}&downloadMode=Url";

        var httpRequest = CreateHttpRequestMessage(HttpMethod.Get, getDownloadUrlUriBuilder.Uri);
        httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", headerRepository.Get()?.Token);
        httpRequest.Headers.Add(azureSubscriptionKeyHeader, backendOptions.AzureSubscriptionKey);

        return httpRequest;
    }

    /// <summary>
    /// This is a bare GET, with no bearer token or key header added here.
    /// </summary>
    private static HttpRequestMessage CreateGetFileRequest(string url)
    {
        return CreateHttpRequestMessage(HttpMethod.Get, url);
    }
}
