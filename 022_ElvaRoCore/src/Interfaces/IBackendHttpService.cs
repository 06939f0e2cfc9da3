namespace ElvaRo.Core.Interfaces;

/// <summary>
/// HTTP calls to the online backend, with optional retries and timeout per call.
/// </summary>
public interface IBackendHttpService : IHttpService
{
    Task<HttpResponseMessage> GetAsync(
        string url,
        byte? retries = null,
        TimeSpan? timeout = null,
        HttpCompletionOption? httpCompletionOption = null);

    Task<HttpResponseMessage> PostAsync(
        string url,
        HttpContent content,
        byte? retries = null,
        TimeSpan? timeout = null);

    Task<HttpResponseMessage> PutAsync(
        string url,
        HttpContent content,
        byte? retries = null,
        TimeSpan? timeout = null);

    Task<HttpResponseMessage> DeleteAsync(
        string url,
        byte? retries = null,
        TimeSpan? timeout = null);
}
