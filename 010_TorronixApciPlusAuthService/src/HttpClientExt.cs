using System.Net.Http.Headers;
using System.Text;

namespace Torronix.ApciPlus.AuthService
{
    internal static class HttpClientExt
    {
        /// <summary>
        /// Sends content as text to url with the given headers and, when given, a bearer token.
        /// The content is sent as text/plain unless another media type is given.
        /// </summary>
        internal static async Task<HttpResponseMessage> SendAsync(HttpClient client, string url, string? content, HttpMethod method,
            IDictionary<string, string>? headers, string? mediaType, string? bearerToken)
        {
            using var request = new HttpRequestMessage(method, url);
            if (content != null)
            {
                request.Content = new StringContent(content, Encoding.UTF8, mediaType ?? "text/plain");
            }

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            if (!string.IsNullOrWhiteSpace(bearerToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
            }

            return await client.SendAsync(request);
        }
    }
}
