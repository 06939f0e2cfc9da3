namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Sends HTTP requests to the given URL.
/// </summary>
public interface IHttpService
{
    Task<HttpResponseMessage> GetAsync(string url);

    Task<HttpResponseMessage> PostAsync(string url, HttpContent content);

    Task<HttpResponseMessage> DeleteAsync(string url);
}
