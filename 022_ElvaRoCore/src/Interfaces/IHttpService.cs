namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Sends HTTP requests; relative urls are resolved by the implementation.
/// </summary>
public interface IHttpService
{
    Task<HttpResponseMessage> GetAsync(string url);

    Task<HttpResponseMessage> PostAsync(string url, HttpContent content);

    Task<HttpResponseMessage> DeleteAsync(string url);
}
