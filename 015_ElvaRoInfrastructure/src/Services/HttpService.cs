using System.Net;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Infrastructure.Services;

/// <summary>
/// Plain HTTP client on one shared handler; the backend, SOVD and remote log clients build on it.
/// </summary>
public class HttpService : IHttpService
{
    /// <summary>
    /// One handler for every client, so connections are pooled across services. Tests put their
    /// own handler here before creating a service.
    /// </summary>
    protected internal static HttpMessageHandler HttpClientHandler = new SocketsHttpHandler
    {
        PooledConnectionLifetime = TimeSpan.FromMinutes(5)
    };

    protected readonly HttpClient httpClient = new(HttpClientHandler, disposeHandler: false);

    public virtual Task<HttpResponseMessage> GetAsync(string url) => httpClient.GetAsync(url);

    public virtual Task<HttpResponseMessage> PostAsync(string url, HttpContent content) => httpClient.PostAsync(url, content);

    public virtual Task<HttpResponseMessage> DeleteAsync(string url) => httpClient.DeleteAsync(url);

    /// <summary>
    /// No response (the request threw), a timeout, throttling or a server-side error is worth
    /// another attempt; any other status is final.
    /// </summary>
    public static bool ShouldRetry(HttpStatusCode? statusCode) => statusCode switch
    {
        null => true,
        HttpStatusCode.RequestTimeout => true,
        HttpStatusCode.TooManyRequests => true,
        _ => (int)statusCode >= 500
    };
}
