namespace ElvaRo.Core.Interfaces;

/// <summary>
/// HTTP client of the backend API: relative URLs are resolved against the API endpoint, and the
/// stored header (token, suite, application) goes with every request. Null retries or timeout
/// leave the choice to the implementation.
/// </summary>
public interface IBackendHttpService : IHttpService
{
    Task<HttpResponseMessage> GetAsync(string url, byte? retries = null, TimeSpan? timeout = null,
        HttpCompletionOption? httpCompletionOption = null);

    Task<HttpResponseMessage> PostAsync(string url, HttpContent content, byte? retries = null, TimeSpan? timeout = null);

    Task<HttpResponseMessage> PutAsync(string url, HttpContent content, byte? retries = null, TimeSpan? timeout = null);

    Task<HttpResponseMessage> DeleteAsync(string url, byte? retries = null, TimeSpan? timeout = null);
}
