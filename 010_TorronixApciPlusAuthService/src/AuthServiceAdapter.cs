/*
 * Posts authorization requests as JSON to the configured base URL with "/request" appended,
 * creating and disposing an HttpClient for each call. The typed overload serializes an AuthReqMsg1
 * and deserializes the reply into AuthRespMsg through source-generated contexts, while the
 * byte-array overload returns the raw reply body. Both wrap transport failures in an Exception
 * that names the URI, and both throw HttpRequestException for any status other than 200.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Torronix.ApciPlus.AuthService.Request;

namespace Torronix.ApciPlus.AuthService
{
    public class AuthServiceAdapter : IAuthServiceAdapter
    {
        /// <summary>
        /// The base URL is joined to "/request" with no separator handling, so a base ending in
        /// "/auth" becomes ".../auth/request" and a base with a trailing slash gets a double slash.
        /// </summary>
        private readonly string _authorizationUrl;
        public AuthServiceAdapter(string authorizationUrl)
        {
            _authorizationUrl = authorizationUrl;
        }

        internal static async Task<AuthRespMsg?> PostAsyncAsJson(Uri uri, AuthReqMsg1 req)
        {
            using (HttpClient client = new HttpClient())
            {
                // The source-generated AuthReqMsg1Context does the serialization, so this overload
                // needs no reflection and carries no trimming attributes.
                StringContent stringContent = new StringContent(JsonSerializer.Serialize(req, AuthReqMsg1Context.Default.AuthReqMsg1),
                                                            Encoding.UTF8,
                                                            "application/json");

                HttpResponseMessage response;

                try
                {
                    response = await client.PostAsync(uri, stringContent);
                }
                catch (Exception ex)
                {
                    // Errors thrown before any response arrives, such as connection failures, are
                    // rethrown with the target URI in the message and the original exception kept
                    // as inner.
                    throw new Exception($"Failed to post message to AOL at {uri}.", ex);
                }

                // Only 200 counts as success; any other status, including other 2xx codes such as
                // 204, falls through to the HttpRequestException below.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // If the body is the JSON literal null, Deserialize returns null, which is why
                    // the return type is nullable.
                    return JsonSerializer.Deserialize(await response.Content.ReadAsStringAsync(), AuthRespMsgContext.Default.AuthRespMsg);
                }

                throw new HttpRequestException(response.ToString());
            }
        }
        public async Task<AuthRespMsg?> Request(AuthReqMsg1 request)
        {
            return await PostAsyncAsJson(new Uri(_authorizationUrl + "/request"), request);
        }

        [System.Diagnostics.CodeAnalysis.RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [System.Diagnostics.CodeAnalysis.RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public virtual async Task<string> Request(byte[] request)
        {
            var uri = new Uri(_authorizationUrl + "/request");

            using (HttpClient client = new HttpClient())
            {
                // System.Text.Json writes a byte[] as a base64 JSON string, so the bytes {1,2,3}
                // are sent as the body "AQID" in quotes.
                StringContent stringContent = new StringContent(JsonSerializer.Serialize(request, ByreArrayContext.Default.ByteArray),
                                                            Encoding.UTF8,
                                                            "application/json");

                HttpResponseMessage response;

                try
                {
                    response = await client.PostAsync(uri, stringContent);
                }
                catch (Exception ex)
                {
                    throw new Exception($"Failed to post message to AOL at {uri}.", ex);
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync();
                }

                throw new HttpRequestException(response.ToString());
            }
        }
    }
}
