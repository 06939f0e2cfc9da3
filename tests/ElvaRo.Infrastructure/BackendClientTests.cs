using System.IO.Compression;
using System.Net;
using System.Text;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Domain.ProdComOnline;
using ElvaRo.Infrastructure.Services;
using ElvaRo.SharedKernel.Exceptions;
using Xunit;

namespace Tests.Infrastructure;

/// <summary>
/// The ProdCom online client over the real backend HTTP client, against a handler that plays the
/// backend. The handler is shared by every HTTP service, so these tests run one at a time.
/// </summary>
[Collection(nameof(BackendClientTests))]
public class BackendClientTests
{
    /// <summary>
    /// Reads each request body as text while the request is being sent and records it with the
    /// request. Tests can then inspect both after the call returns.
    /// </summary>
    private sealed class Handler(Func<HttpRequestMessage, HttpResponseMessage> answer) : HttpMessageHandler
    {
        public List<(HttpRequestMessage Request, string? Body)> Requests { get; } = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            Requests.Add((request, body));
            return answer(request);
        }
    }

    /// <summary>
    /// Fixed header values; the first test expects the token, suite id, API key and session id to
    /// come out as request headers.
    /// </summary>
    private sealed class Headers : IHeaderRepository
    {
        public IHeader Header { get; set; } = new Header
        {
            Token = "tok",
            SessionId = "s-1",
            SuiteIdentifier = "suite",
            ApplicationApiKey = "key",
            ApplicationIdentifier = "app",
            ApplicationVersion = "1.2",
        };

        public void AddOrUpdate(IHeader header) => Header = header;

        public void Delete() { }

        public IHeader Get() => Header;
    }

    private sealed class NoLog : ILogService
    {
        public void Trace(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Debug(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Info(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Warn(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Error(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
    }

    /// <summary>
    /// Retries is the total number of attempts; the default here is 3.
    /// </summary>
    private static ProdComOnlineService CreateService(Handler handler, byte retries = 3)
    {
        // Static and shared by every HTTP service, which is why the class is a collection run one
        // at a time. It is set before the service is built.
        HttpService.HttpClientHandler = handler;
        var log = new NoLog();
        // The endpoint is given as "Api/" with a trailing slash. The expected request path is all
        // lower case ("api/prodcom/v3/..."), so the client builds the path in lower case.
        var options = new BackendOptions { ApiEndpointUrl = "https://backend.test/Api/", Retries = retries };
        return new ProdComOnlineService(log, new BackendHttpService(new Headers(), log, options), new ElvaRo.Core.Services.Serializer());
    }

    /// <summary>
    /// Answers with gzip content encoding, so the client has to decompress the body before it can
    /// read the JSON.
    /// </summary>
    private static HttpResponseMessage Gzip(string json)
    {
        var buffer = new MemoryStream();
        // leaveOpen keeps the buffer usable after the gzip stream is disposed. Disposing writes
        // the final block, so ToArray must come after the using block.
        using (var gzip = new GZipStream(buffer, CompressionLevel.Fastest, leaveOpen: true))
        {
            gzip.Write(Encoding.UTF8.GetBytes(json));
        }

        var content = new ByteArrayContent(buffer.ToArray());
        content.Headers.ContentEncoding.Add("gzip");
        return new HttpResponseMessage(HttpStatusCode.OK) { Content = content };
    }

    [Fact]
    public async Task GetResourceUrl_PostsToBackendWithHeaders_AndReadsGzipAnswer()
    {
        var handler = new Handler(_ => Gzip("{\"url\":\"https://store.test/signed\",\"fileName\":\"log.zip\"}"));
        var service = CreateService(handler);

        var url = await service.GetResourceUrl(new GetResourceUrlRequest("log.zip", ResourceType.Logs));

        Assert.Equal("https://store.test/signed", url.Url);
        var (request, body) = Assert.Single(handler.Requests);
        Assert.Equal(HttpMethod.Post, request.Method);
        Assert.Equal("https://backend.test/api/prodcom/v3/resource/getresourceurl", request.RequestUri!.ToString());
        Assert.Equal("Bearer tok", request.Headers.Authorization!.ToString());
        Assert.Equal("suite", request.Headers.GetValues("x-dordera-suite-id").Single());
        Assert.Equal("key", request.Headers.GetValues("x-dordera-application-api-key").Single());
        Assert.Equal("s-1", request.Headers.GetValues("x-dordera-session-id").Single());
        // Without a stored trace state the session id goes into tracestate.
        Assert.Equal("x-dordera-session-id=s-1", request.Headers.GetValues("tracestate").Single());
        // These matches include the space after the colon that the serializer writes.
        Assert.Contains("\"fileName\": \"log.zip\"", body);
        Assert.Contains("\"resourceType\": \"Logs\"", body);
    }

    [Fact]
    public async Task UploadFile_PostsTheZipToTheSignedUrl()
    {
        // The backend host answers with the signed link; any other host, here the store, answers
        // 201 Created.
        var handler = new Handler(request => request.RequestUri!.Host == "backend.test"
            ? Gzip("{\"url\":\"https://store.test/signed?sig=1\",\"fileName\":\"log.zip\"}")
            : new HttpResponseMessage(HttpStatusCode.Created));
        var service = CreateService(handler);
        // A unique temporary name avoids collisions with other runs; the file is deleted in
        // finally.
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), $"upload-{Guid.NewGuid():N}.zip"));
        await File.WriteAllTextAsync(file.FullName, "zipped");

        try
        {
            var url = await service.UploadFile(file, ResourceType.Logs);

            Assert.Equal("https://store.test/signed?sig=1", url);
            // The first request asks the backend for the link; the second uploads the file.
            Assert.Equal(2, handler.Requests.Count);
            var (upload, body) = handler.Requests[1];
            Assert.Equal(HttpMethod.Post, upload.Method);
            Assert.Equal("https://store.test/signed?sig=1", upload.RequestUri!.ToString());
            Assert.Equal("application/zip", upload.Content!.Headers.ContentType!.MediaType);
            Assert.Equal("zipped", body);
            // The signed link is not the backend: no bearer token goes with the file.
            Assert.Null(upload.Headers.Authorization);
        }
        finally
        {
            file.Delete();
        }
    }

    [Fact]
    public async Task ServerErrorsAreRetried_AndTransportFailuresBecomeHttpCommunicationException()
    {
        // 503 is a server error, so it is retried. With retries 2 the client sends two requests in
        // all, then the HttpRequestException surfaces.
        var failing = new Handler(_ => new HttpResponseMessage(HttpStatusCode.ServiceUnavailable) { Content = new StringContent("busy") });
        var service = CreateService(failing, retries: 2);

        await Assert.ThrowsAsync<HttpRequestException>(() => service.GetResourceUrl(new GetResourceUrlRequest("a.zip", ResourceType.Logs)));
        Assert.Equal(2, failing.Requests.Count);

        // A client error is final: no second attempt.
        var refused = new Handler(_ => new HttpResponseMessage(HttpStatusCode.Unauthorized));
        service = CreateService(refused, retries: 2);
        await Assert.ThrowsAsync<HttpRequestException>(() => service.GetResourceUrl(new GetResourceUrlRequest("a.zip", ResourceType.Logs)));
        Assert.Single(refused.Requests);

        // A thrown transport failure is retried as well. After the last attempt it is wrapped in
        // HttpCommunicationException with the original as the inner exception.
        var unreachable = new Handler(_ => throw new HttpRequestException("no route"));
        service = CreateService(unreachable, retries: 2);
        var error = await Assert.ThrowsAsync<HttpCommunicationException>(() => service.GetResourceUrl(new GetResourceUrlRequest("a.zip", ResourceType.Logs)));
        Assert.IsType<HttpRequestException>(error.InnerException);
        Assert.Equal(2, unreachable.Requests.Count);
    }
}
