/*
 * Sends GET, POST, PUT and DELETE requests to the backend API with retries, per-call timeouts and
 * trace logging. Every public overload funnels into SendAsync, which resolves the URL through
 * GetAbsoluteUri. It then builds a fresh request for each attempt through the
 * Create*HttpRequestMessage helpers and CreateRequest, which add the bearer token and identifying
 * headers read from the header repository. Relative URLs are joined to
 * backendOptions.ApiEndpointUrl and cached per instance under a lock. Failures end in
 * HttpCommunicationException.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Infrastructure.Services
{
    public class BackendHttpService(
        IHeaderRepository headerRepository,
        ILogService logger,
        BackendOptions backendOptions)
        : HttpService, IBackendHttpService
    {
        /// <summary>
        /// Each dependency is checked at construction, so a null argument fails at once with
        /// ArgumentNullException rather than on the first request.
        /// </summary>
        private readonly IHeaderRepository headerRepository = headerRepository ?? throw new ArgumentNullException(nameof(headerRepository));
        private readonly ILogService logger = logger ?? throw new ArgumentNullException(nameof(logger));
        private readonly BackendOptions backendOptions = backendOptions ?? throw new ArgumentNullException(nameof(backendOptions));

        /// <summary>
        /// Concurrent to scale for larger amounts of dynamic urls
        /// </summary>
        private readonly IDictionary<string, Uri> urlCache = new ConcurrentDictionary<string, Uri>();
        /// <summary>
        /// Held for the whole of GetAbsoluteUri so the lookup and the Add on urlCache act as one
        /// step; without it two threads could both miss and the second Add would throw on the
        /// duplicate key.
        /// </summary>
        private readonly Lock urlCacheLock = new();

        /// <summary>
        /// Default 1 minute timeout for the HttpClient
        /// </summary>
        private readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// The base-class overloads pass nulls, so the retry count comes from
        /// backendOptions.Retries, the timeout is DefaultTimeout and the response content is fully
        /// read before returning.
        /// </summary>
        public override async Task<HttpResponseMessage> GetAsync(string url)
            => await GetAsync(url, null, null, null).ConfigureAwait(true);

        public async Task<HttpResponseMessage> GetAsync(
            string url,
            byte? retries = null,
            TimeSpan? timeout = null,
            HttpCompletionOption? httpCompletionOption = null)
            => await SendAsync(url, HttpMethod.Get, null, retries, timeout, httpCompletionOption).ConfigureAwait(true);

        public override async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
            => await PostAsync(url, content, null, null).ConfigureAwait(true);

        public async Task<HttpResponseMessage> PostAsync(
            string url,
            HttpContent content,
            byte? retries = null,
            TimeSpan? timeout = null)
            => await SendAsync(url, HttpMethod.Post, content, retries, timeout).ConfigureAwait(true);

        public async Task<HttpResponseMessage> PutAsync(
            string url,
            HttpContent content,
            byte? retries = null,
            TimeSpan? timeout = null)
            => await SendAsync(url, HttpMethod.Put, content, retries, timeout).ConfigureAwait(true);

        public override async Task<HttpResponseMessage> DeleteAsync(string url)
            => await DeleteAsync(url, null, null).ConfigureAwait(true);

        public async Task<HttpResponseMessage> DeleteAsync(
            string url,
            byte? retries = null,
            TimeSpan? timeout = null)
            => await SendAsync(url, HttpMethod.Delete, null, retries, timeout).ConfigureAwait(true);

        private async Task<HttpResponseMessage> SendAsync(
            string url,
            HttpMethod httpMethod,
            HttpContent? content = null,
            byte? retries = null,
            TimeSpan? timeout = null,
            HttpCompletionOption? httpCompletionOption = null)
        {
            var absoluteUri = this.GetAbsoluteUri(url);

            var sw = Stopwatch.StartNew();

            HttpResponseMessage? response = null;
            var method = httpMethod.Method.ToUpperInvariant();
            var actualTimeout = timeout ?? DefaultTimeout;
            var reqId = Guid.NewGuid().ToString();
            logger.Trace($"   START: {reqId} {method} to '{absoluteUri}' Timeout:{actualTimeout}");
            // A new HttpClient wraps the inherited HttpClientHandler on each call so the timeout
            // can differ per call; the timeout applies to each attempt's SendAsync separately.
            var client = new HttpClient(HttpClientHandler) { Timeout = actualTimeout };
            // retries is the total number of attempts, not extra ones: 3 gives attempts 1 to 3.
            // With 0 the loop is skipped, response stays null and the call ends in
            // HttpCommunicationException with no inner exception.
            retries ??= backendOptions.Retries;
            Exception? lastException = null;

            foreach (var i in Enumerable.Range(0, (int)retries))
            {
                logger.Trace($" Attempt {i + 1} {reqId}");
                HttpRequestMessage request;
                // The request is rebuilt on every attempt because an HttpRequestMessage cannot be
                // sent twice; this also re-reads the headers, so a token stored between attempts
                // is used on the next one.
                request = method switch
                {
                    "POST" => this.CreatePostHttpRequestMessage(absoluteUri, content),
                    "PUT" => this.CreatePutHttpRequestMessage(absoluteUri, content),
                    "GET" => this.CreateGetHttpRequestMessage(absoluteUri),
                    "DELETE" => this.CreateDeleteHttpRequestMessage(absoluteUri),
                    _ => throw new NotSupportedException($"'{method}' is NOT supported"),
                };

                try
                {
                    response = await client.SendAsync(request, httpCompletionOption ?? HttpCompletionOption.ResponseContentRead).ConfigureAwait(continueOnCapturedContext: true);
                    // Clearing the error on success means an earlier failed attempt does not make
                    // the call throw once a later attempt gets a response.
                    lastException = null;
                }
                catch (Exception ex)
                {
                    logger.Warn($"Fail on Attempt {i + 1}: {reqId} '{sw.Elapsed}'\n{ex.CreateReport()}");
                    lastException = ex;
                    response = null;
                }

                // Only a status that ShouldRetry accepts leads to another attempt; otherwise the
                // loop stops. If the final attempt is still retryable, the loop simply ends and
                // that last response is returned to the caller.
                if (HttpService.ShouldRetry(response?.StatusCode))
                {
                    // With no response the logged code is 0 and the body text is empty.
                    var code = (int?)response?.StatusCode ?? 0;
                    var responseText = await (response?.ReadAsGzipStringAsync() ?? Task.FromResult(string.Empty));
                    logger.Warn($"Fail on Attempt {i + 1}: {reqId}  [{code} {response?.StatusCode}] '{sw.Elapsed}'\n{responseText}");
                    continue;
                }
                else break;
            }
            sw.Stop();

            // Only the exception from the last attempt is wrapped; earlier ones appear only in the
            // warning log.
            if (lastException != null)
            {
                logger.Error($"   ERROR: {reqId} {method} to '{absoluteUri}' '{sw.Elapsed}' => '{lastException.Message}'");
                throw new HttpCommunicationException(method, absoluteUri.ToString(), lastException);
            }

            // Reached only when no attempt ran, since every path that leaves response null also
            // sets lastException.
            if (response == null)
            {
                logger.Error($"   ERROR: {reqId} {method} to '{absoluteUri}' '{sw.Elapsed}'");
                throw new HttpCommunicationException(method, absoluteUri.ToString());
            }

            logger.Trace($"  FINISH: {reqId} {method} to '{absoluteUri}' '{sw.Elapsed}' => '{(int)response.StatusCode} {response.StatusCode}'");

            return response;
        }

        /// <summary>
        /// Any URL containing "http" anywhere is treated as absolute and skips the cache. Otherwise
        /// both parts are trimmed of slashes and lower-cased: relative "/Orders/" becomes key
        /// "orders" and is appended after a single "/" to the trimmed endpoint. Later calls with
        /// "orders" or "ORDERS/" then return the cached URI.
        /// </summary>
        private Uri GetAbsoluteUri(string relativeUrl)
        {
            using var guard = urlCacheLock.EnterScope();
            if (relativeUrl.Contains("http")) return new Uri(relativeUrl);
            var normalizedRelativeUrl = NormalizeUrl(relativeUrl);
            if (urlCache.TryGetValue(normalizedRelativeUrl, out var cachedUri)) return cachedUri;
            var routeUri = backendOptions.ApiEndpointUrl;
            var absoluteUri = new Uri($"{NormalizeUrl(routeUri)}/{normalizedRelativeUrl}");
            urlCache.Add(normalizedRelativeUrl, absoluteUri);
            return absoluteUri;
        }

        /// <summary>
        /// A null body throws ArgumentNullException from the switch in SendAsync, which sits
        /// outside the try block, so it surfaces directly instead of being wrapped in
        /// HttpCommunicationException.
        /// </summary>
        private HttpRequestMessage CreatePostHttpRequestMessage(Uri absoluteUri, HttpContent content)
        {
            ArgumentNullException.ThrowIfNull(absoluteUri);
            ArgumentNullException.ThrowIfNull(content);
            return CreateRequest(HttpMethod.Post, absoluteUri, content);
        }
        private HttpRequestMessage CreatePutHttpRequestMessage(Uri absoluteUri, HttpContent content)
        {
            ArgumentNullException.ThrowIfNull(absoluteUri);
            ArgumentNullException.ThrowIfNull(content);
            return CreateRequest(HttpMethod.Put, absoluteUri, content);
        }

        private HttpRequestMessage CreateGetHttpRequestMessage(Uri absoluteUri)
        {
            ArgumentNullException.ThrowIfNull(absoluteUri);
            return CreateRequest(HttpMethod.Get, absoluteUri);
        }
        private HttpRequestMessage CreateDeleteHttpRequestMessage(Uri absoluteUri)
        {
            ArgumentNullException.ThrowIfNull(absoluteUri);
            return CreateRequest(HttpMethod.Delete, absoluteUri);
        }

        private HttpRequestMessage CreateRequest(HttpMethod httpMethod, Uri absoluteUri, HttpContent? content = null)
        {
            // Every request asks for HTTP/2, JSON and gzip; the bearer scheme is set even when the
            // header record or its token is null.
            var request = new HttpRequestMessage(httpMethod, absoluteUri) { Content = content, Version = new Version(2, 0) };
            // The header record may be null, in which case every value taken from it below is
            // null.
            var header = this.headerRepository.Get();
            var token = header?.Token;
            var suite = header?.SuiteIdentifier;
            var apiKey = header?.ApplicationApiKey;
            // tracestate carries the stored TraceState when present, otherwise
            // "x-dordera-session-id=<id>"; with neither, the header is left out.
            var queryString = (string.IsNullOrWhiteSpace(header?.TraceState) ? null : header?.TraceState) ??
                              (string.IsNullOrWhiteSpace(header?.SessionId) ? null : $"x-dordera-session-id=" + header.SessionId);
            var applicationId = header?.ApplicationIdentifier;
            var applicationVersion = header?.ApplicationVersion;

            var sessionId = header?.SessionId;

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            request.Headers
                .AddIfNotNull("x-dordera-suite-id", suite)
                .AddIfNotNull("x-dordera-application-api-key", apiKey)
                .AddIfNotNull("x-dordera-application-id", applicationId)
                .AddIfNotNull("x-dordera-application-version", applicationVersion)
                .AddIfNotNull("tracestate", queryString)
                .AddIfNotNull("x-dordera-session-id", sessionId);

            return request;
        }


        /// <summary>
        /// Trims leading and trailing slashes and lower-cases, so variants that differ only in
        /// casing or slashes share one cache key.
        /// </summary>
        static string NormalizeUrl(string url) => url.Trim('/').ToLowerInvariant();
    }

}
