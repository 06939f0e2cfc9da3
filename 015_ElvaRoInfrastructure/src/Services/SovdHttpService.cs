using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Services.Tspki;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Infrastructure.Services;

/// <summary>
/// SOVD-specific HTTP client. Validates the server certificate against the TSPKI CA
/// chain, injects the connection's bearer token, and exposes the SOVD helper methods.
/// Requests are sent as HTTP/2. Unless a timeout is given, one minute is applied
/// to every request.
/// </summary>
internal class SovdHttpService : HttpService, ISovdHttpService
{
    private readonly ILogService logger;
    private readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(1);
    private const byte DefaultRetries = 3;

    /// <summary>
    /// Client handler whose server certificates are all run through
    /// <see cref="ValidateServerCertificate"/>.
    /// </summary>
    private readonly HttpMessageHandler strictHandler;

    public SovdHttpService(ILogService logger, BackendOptions backendOptions)
    {
        ArgumentNullException.ThrowIfNull(logger);
        ArgumentNullException.ThrowIfNull(backendOptions);

        this.logger = logger;

        var caCertificates = TspkiCertificateProvider
            .GetCaCertificates();

        strictHandler = CreateStrictHandler(caCertificates);
    }

    /// <summary>
    /// Sends through the given handler instead of the certificate-checking one; tests supply it.
    /// </summary>
    internal SovdHttpService(ILogService logger, HttpMessageHandler handler)
    {
        this.logger = logger;
        strictHandler = handler;
    }

    private static SocketsHttpHandler CreateStrictHandler(IReadOnlyList<X509Certificate2> caCertificates)
    {
        return new SocketsHttpHandler
        {
            SslOptions = new SslClientAuthenticationOptions
            {
                RemoteCertificateValidationCallback = (_, certificate, chain, sslPolicyErrors) =>
                    (sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == 0
                    && ValidateServerCertificate(certificate, caCertificates, chain),
            },
        };
    }

    /// <summary>
    /// Sends a request to the SOVD backend with up to <paramref name="retries"/>
    /// attempts (three by default, zero means a single attempt) and
    /// <paramref name="timeout"/> as the request timeout (one minute by default,
    /// <see cref="TimeSpan.MaxValue"/> means infinite). The connection's bearer token
    /// is injected automatically unless an <c>Authorization</c> header is supplied
    /// by the caller.
    /// </summary>
    private async Task<HttpResponseMessage> SendAsync(
        string url,
        HttpMethod httpMethod,
        HttpContent? content = null,
        byte? retries = default,
        TimeSpan? timeout = default,
        HttpCompletionOption? httpCompletionOption = default,
        IReadOnlyDictionary<string, string>? headers = null,
        ISovdConnection? connection = default)
    {
        var uri = new Uri(url);
        var stopWatch = Stopwatch.StartNew();
        var method = httpMethod.Method.ToUpperInvariant();
        // TimeSpan.MaxValue is a caller sentinel for "no limit"; HttpClient.Timeout rejects it, so
        // it is mapped to Timeout.InfiniteTimeSpan, while a missing value falls back to the
        // one-minute default.
        var connectionTimeout = timeout is { } value && value == TimeSpan.MaxValue
            ? Timeout.InfiniteTimeSpan
            : (timeout ?? DefaultTimeout);
        var correlationId = Guid.NewGuid().ToString();
        logger.Trace($"   START: {correlationId} {method} to '{uri}' Timeout:{connectionTimeout}");

        var client = new HttpClient(strictHandler)
        {
            Timeout = connectionTimeout,
        };

        // Zero retries still means one attempt and null means three; any other value is the total
        // number of attempts, so retries: 1 sends exactly once, the same as zero.
        var attempts = retries == 0 ? 1 : (retries ?? DefaultRetries);

        HttpResponseMessage? lastResult = null;
        Exception? lastException = null;
        for (var attempt = 0; attempt < attempts; attempt++)
        {
            logger.Trace($" Attempt {attempt + 1} {correlationId}");

            // A request message can be sent only once, so each attempt builds a fresh one; the
            // same content instance is passed to every attempt.
            var request = CreateRequest(httpMethod, content, BuildEffectiveHeaders(headers, connection), uri);

            try
            {
                lastResult = httpCompletionOption is { } option
                    ? await client.SendAsync(request, option)
                    : await client.SendAsync(request);
                // Clearing the exception after a success keeps an earlier failed attempt from
                // turning a later response into a thrown error.
                lastException = null;
            }
            catch (Exception e)
            {
                logger.Warn($"Fail on Attempt {attempt + 1}: {correlationId} '{stopWatch.Elapsed}'\n{e.CreateReport()}");
                lastException = e;
                lastResult = null;
            }

            // A response whose status does not call for a retry ends the loop; after the last
            // attempt the loop ends anyway and the last response or exception is what the caller
            // gets.
            if (!ShouldRetry(lastResult?.StatusCode)) break;

            // A thrown attempt leaves no response, so the status is logged as 0 and the body as
            // empty.
            var statusCode = (int)(lastResult?.StatusCode ?? 0);
            var body = await (lastResult?.ReadAsGzipStringAsync() ?? Task.FromResult(string.Empty));
            logger.Warn($"Fail on Attempt {attempt + 1}: {correlationId} [{statusCode} {lastResult?.StatusCode}] '{stopWatch.Elapsed}'\n{body}");
        }

        stopWatch.Stop();
        // The exception is checked before the response so that a final attempt which threw
        // surfaces as HttpCommunicationException with the cause attached.
        if (lastException != null)
        {
            logger.Error($"   ERROR: {correlationId} {method} to '{uri}' '{stopWatch.Elapsed}' => '{lastException.Message}'");
            throw new HttpCommunicationException(method, uri.ToString(), lastException);
        }

        if (lastResult != null)
        {
            // A response that is still retryable after the final attempt is returned rather than
            // thrown, so callers must check the status code themselves.
            logger.Trace($"  FINISH: {correlationId} {method} to '{uri}' '{stopWatch.Elapsed}' => '{(int)lastResult!.StatusCode} {lastResult!.StatusCode}'");
            return lastResult!;
        }

        // Reached only when no attempt produced either a response or an exception.
        logger.Error($"   ERROR: {correlationId} {method} to '{uri}' '{stopWatch.Elapsed}'");
        throw new HttpCommunicationException(method, uri.ToString());
    }

    /// <summary>
    /// Sends a GET request to a SOVD endpoint using the connection's bearer token.
    /// </summary>
    public async Task<HttpResponseMessage> GetAsync(
        ISovdConnection connection,
        string endpoint,
        byte? retries = default,
        TimeSpan? timeout = default,
        HttpCompletionOption? httpCompletionOption = default) =>
        await SendAsync(
            BuildUrl(connection, endpoint),
            HttpMethod.Get,
            retries: retries,
            timeout: timeout,
            httpCompletionOption: httpCompletionOption,
            connection: connection);

    /// <inheritdoc/>
    public override async Task<HttpResponseMessage> GetAsync(string url)
    {
        return await GetAsync(url, null, null, null, null);
    }

    /// <summary>
    /// Sends a GET with an explicit completion option (e.g.
    /// <see cref="HttpCompletionOption.ResponseHeadersRead"/> for streaming bodies)
    /// and optional per-call headers (e.g. <c>Accept: text/event-stream</c>).
    /// </summary>
    public async Task<HttpResponseMessage> GetAsync(string url, byte? retries = default, TimeSpan? timeout = default,
        HttpCompletionOption? httpCompletionOption = default, IDictionary<string, string>? headers = null)
    {
        return await SendAsync(
            url,
            HttpMethod.Get,
            retries: retries,
            timeout: timeout,
            httpCompletionOption: httpCompletionOption,
            headers: headers?.ToImmutableDictionary());
    }

    /// <inheritdoc/>
    public override async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
    {
        return await PostAsync(url, content, null, null, null);
    }

    /// <summary>
    /// Sends a POST to a SOVD backend endpoint.
    /// </summary>
    public async Task<HttpResponseMessage> PostAsync(string url, HttpContent content, byte? retries = default,
        TimeSpan? timeout = default, IDictionary<string, string>? headers = null)
    {
        return await SendAsync(url, HttpMethod.Post, content, retries, timeout, null, headers?.ToImmutableDictionary());
    }

    /// <summary>
    /// Sends a POST request to a SOVD endpoint using the connection's bearer token.
    /// </summary>
    public async Task<HttpResponseMessage> PostAsync(
        ISovdConnection connection,
        string endpoint,
        HttpContent content,
        byte? retries = default,
        TimeSpan? timeout = default) =>
        await SendAsync(
            BuildUrl(connection, endpoint),
            HttpMethod.Post,
            content,
            retries,
            timeout,
            connection: connection);

    /// <inheritdoc/>
    public override async Task<HttpResponseMessage> DeleteAsync(string url)
    {
        return await DeleteAsync(url, null, null, null);
    }

    /// <summary>
    /// Sends a DELETE with optional per-call headers.
    /// </summary>
    public async Task<HttpResponseMessage> DeleteAsync(
        string url,
        byte? retries = default,
        TimeSpan? timeout = default,
        IDictionary<string, string>? headers = null)
    {
        return await SendAsync(url, HttpMethod.Delete, null, retries, timeout, null, headers?.ToImmutableDictionary());
    }

    /// <summary>
    /// Sends a DELETE request to a SOVD endpoint using the connection's bearer token.
    /// </summary>
    public async Task<HttpResponseMessage> DeleteAsync(
        ISovdConnection connection,
        string endpoint,
        byte? retries = default,
        TimeSpan? timeout = default) =>
        await SendAsync(
            BuildUrl(connection, endpoint),
            HttpMethod.Delete,
            retries: retries,
            timeout: timeout,
            connection: connection);

    /// <summary>
    /// Sends a PUT with a request body and optional per-call headers (e.g.
    /// <c>Content-Type: application/zip</c> for package uploads).
    /// </summary>
    public async Task<HttpResponseMessage> PutAsync(
        string url,
        HttpContent content,
        byte? retries = default,
        TimeSpan? timeout = default,
        IDictionary<string, string>? headers = null)
    {
        return await SendAsync(url, HttpMethod.Put, content, retries, timeout, null, headers?.ToImmutableDictionary());
    }

    /// <summary>
    /// Sends a PUT request to a SOVD endpoint using the connection's bearer token.
    /// </summary>
    public async Task<HttpResponseMessage> PutAsync(
        ISovdConnection connection,
        string endpoint,
        HttpContent content,
        byte? retries = default,
        TimeSpan? timeout = default) =>
        await SendAsync(
            BuildUrl(connection, endpoint),
            HttpMethod.Put,
            content,
            retries,
            timeout,
            connection: connection);

    /// <summary>
    /// Validates a server certificate against the supplied CA chain (the TSPKI
    /// certificates): the handshake chain and the supplied chain are merged into
    /// a custom chain build, and the presented certificate must chain back to a
    /// self-signed certificate among them. Returns <see langword="true"/> when
    /// the chain builds.
    /// </summary>
    internal static bool ValidateServerCertificate(
        X509Certificate? certificate,
        IReadOnlyList<X509Certificate2> caCertificates,
        X509Chain? handshakeChain = null)
    {
        if (certificate is null) return false;

        // The handshake may hand over a plain X509Certificate; a copy is made when needed so the
        // chain can be built from an X509Certificate2.
        using var x509Certificate2 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
        using var chain = new X509Chain();
        // CustomRootTrust makes the chain build trust only the self-signed certificates added
        // below and ignore the machine's root store.
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        // Revocation is not checked, so the build needs no access to revocation lists or
        // responders.
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

        foreach (var caCertificate in caCertificates)
        {
            // Subject equal to issuer is the test for a self-signed certificate; only those become
            // trust anchors, and the rest can only help complete the path.
            if (caCertificate.Subject == caCertificate.Issuer)
            {
                // root of the chain — valid as a trust anchor
                chain.ChainPolicy.CustomTrustStore.Add(caCertificate);
            }
            else
            {
                // sub-CA — intermediate in the path
                chain.ChainPolicy.ExtraStore.Add(caCertificate);
            }
        }

        // merge in the chain presented during the handshake
        if (handshakeChain is not null)
        {
            foreach (var element in handshakeChain.ChainElements)
            {
                // The leaf itself is left out so that only the intermediates presented in the
                // handshake are added; they become usable as path elements but never as trust
                // anchors.
                if (element.Certificate.Thumbprint != x509Certificate2.Thumbprint)
                {
                    chain.ChainPolicy.ExtraStore.Add(element.Certificate);
                }
            }
        }

        // Returns false when no path reaches one of the custom trust anchors, which makes the
        // handshake fail.
        return chain.Build(x509Certificate2);
    }

    /// <summary>
    /// Merges the per-call headers with the connection's SOVD bearer token.
    /// Caller-supplied headers (e.g. an <c>Authorization</c> header) win
    /// over the connection default.
    /// </summary>
    private static IReadOnlyDictionary<string, string>? BuildEffectiveHeaders(
        IReadOnlyDictionary<string, string>? headers,
        ISovdConnection? connection)
    {
        // Without a connection the caller's headers are used as given and no token is added.
        if (connection is null) return headers;

        // The caller's dictionary is copied so adding the token never changes it.
        var merged = headers is null
            ? new Dictionary<string, string>()
            : new Dictionary<string, string>(headers);
        // TryAdd keeps an Authorization header the caller already supplied; the key is matched
        // case-sensitively, so a lowercase "authorization" header would be sent alongside the
        // bearer token.
        merged.TryAdd("Authorization", $"Bearer {connection.SovdToken.AccessToken}");
        return merged;
    }

    private static string BuildUrl(ISovdConnection connection, string endpoint)
    {
        var scheme = Uri.UriSchemeHttps;

        var accessUrl = NormalizeUrl(connection.AccessUrl);
        // An access URL without a scheme gets one added so UriBuilder reads it as a host rather
        // than a relative path.
        if (!accessUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
        {
            accessUrl = $"{scheme}://{accessUrl}";
        }

        var builder = new UriBuilder(accessUrl) { Scheme = scheme };
        return new Uri(builder.Uri, endpoint).ToString();
    }

    private static string NormalizeUrl([DisallowNull] string url)
    {
        if (string.IsNullOrWhiteSpace(url)) return string.Empty;

        url = url.Trim();
        if (!url.EndsWith('/'))
        {
            url += "/";
        }

        return url;
    }

    private static HttpRequestMessage CreateRequest(HttpMethod httpMethod, HttpContent? content,
        IReadOnlyDictionary<string, string>? headers, Uri uri)
    {
        // Every request asks for HTTP/2; whether it falls back to a lower version depends on the
        // request's version policy, which is left at its default here.
        var requestMessage = new HttpRequestMessage(httpMethod, uri) { Content = content, Version = new Version(2, 0) };
        requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        foreach (var header in headers.ToEmptyIfNull())
        {
            // Headers are added without validation, so values like an event-stream Accept are
            // passed through as given.
            requestMessage.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        return requestMessage;
    }
}
