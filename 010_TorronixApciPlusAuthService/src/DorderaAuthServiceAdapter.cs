/*
 * Sends byte-array authorization requests to a service that needs an API-key header and a token
 * obtained from IIdpService. The token is cached in JwtToken across calls, fetched only when it is
 * empty, and cleared after a 401 so that a later call fetches a new one. The request bytes travel
 * as a base64 string through HttpClientExt.SendAsync, and on success the data field of the JSON
 * reply is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Torronix.ApciPlus.AuthService
{
    /// <summary>
    /// Shape of a successful reply; only data is read, and timestamp is only deserialized.
    /// </summary>
    class DorderaAuthResponse
    {
        public string? timestamp { get; set; }
        public string? data { get; set; }
    }
    public class DorderaAuthServiceAdapter : AuthServiceAdapter
    {
        /// <summary>
        /// Holds the same value as the base class's field; this class posts to it as given, without
        /// appending "/request".
        /// </summary>
        private readonly string _authorizationUrl;
        private readonly IIdpService _idpService;
        private readonly string _dorderaKeyname;
        private readonly string _dorderaApiKey;
        /// <summary>
        /// Fetched on demand and cached; it is cleared after an unauthorized response so the next
        /// request fetches a new one.
        /// </summary>
        private string? JwtToken { get; set; }

        public DorderaAuthServiceAdapter(IIdpService idpService, string authorizationUrl, string dorderaApiKeyName, string dorderaApiKey) : base(authorizationUrl)
        {
            _authorizationUrl = authorizationUrl;
            _idpService = idpService;
            _dorderaApiKey = dorderaApiKey;
            _dorderaKeyname = dorderaApiKeyName;

        }

        [System.Diagnostics.CodeAnalysis.RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [System.Diagnostics.CodeAnalysis.RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public override async Task<string> Request(byte[] request)
        {
            // The header maps the configured key name to the API key, for example a key name
            // "x-key" paired with its secret value.
            var header = new Dictionary<string, string>
            {
               {_dorderaKeyname, _dorderaApiKey }
            };

            // A token is requested only when none is cached (null, empty or whitespace), so
            // consecutive successful calls reuse one token.
            if (string.IsNullOrWhiteSpace(JwtToken))
            {
                JwtToken = await _idpService.GetTokenAsync();
            }

            HttpResponseMessage? response = null;
            using (var httpClient = new HttpClient())
            {
                // The bytes are base64-encoded here, so {1,2,3} is sent as AQID.
                response = await HttpClientExt.SendAsync(httpClient, _authorizationUrl, Convert.ToBase64String(request), HttpMethod.Post, header, null, JwtToken);
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                DorderaAuthResponse? gdAuth = JsonSerializer.Deserialize(await response.Content.ReadAsStringAsync(), DorderaAuthResponseContext.Default.DorderaAuthResponse);
                return gdAuth!.data!;
            }

            // A 401 clears the cached token, but this call still throws; only the next call
            // retries, with a freshly fetched token.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                JwtToken = null;
            }

            throw new HttpRequestException(response.ToString());
        }
    }
}
