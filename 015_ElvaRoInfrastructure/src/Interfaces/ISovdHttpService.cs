/*
 * Extends IHttpService with GET, POST, PUT and DELETE, each offered in two forms: one taking a URL
 * string with optional extra headers, the other taking an SOVD connection plus an endpoint.
 */
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Infrastructure.Interfaces;

public interface ISovdHttpService : IHttpService
{
    /// <summary>
    /// Retries, timeout and completion option are optional, and null leaves the choice to the
    /// implementation; the byte type caps retries at 255.
    /// </summary>
    Task<HttpResponseMessage> GetAsync(string url, byte? retries = null, TimeSpan? timeout = null,
        HttpCompletionOption? httpCompletionOption = null, IDictionary<string, string>? headers = null);

    /// <summary>
    /// The connection-based overloads take no headers parameter.
    /// </summary>
    Task<HttpResponseMessage> GetAsync(ISovdConnection connection, string endpoint,
        byte? retries = null, TimeSpan? timeout = null, HttpCompletionOption? httpCompletionOption = null);

    Task<HttpResponseMessage> PostAsync(string url, HttpContent content, byte? retries = null,
        TimeSpan? timeout = null, IDictionary<string, string>? headers = null);

    Task<HttpResponseMessage> PostAsync(ISovdConnection connection, string endpoint, HttpContent content,
        byte? retries = null, TimeSpan? timeout = null);

    Task<HttpResponseMessage> PutAsync(string url, HttpContent content, byte? retries = null,
        TimeSpan? timeout = null, IDictionary<string, string>? headers = null);

    Task<HttpResponseMessage> PutAsync(ISovdConnection connection, string endpoint, HttpContent content,
        byte? retries = null, TimeSpan? timeout = null);

    Task<HttpResponseMessage> DeleteAsync(string url, byte? retries = null, TimeSpan? timeout = null, IDictionary<string, string>? headers = null);

    Task<HttpResponseMessage> DeleteAsync(ISovdConnection connection, string endpoint, byte? retries = null, TimeSpan? timeout = null);
}
