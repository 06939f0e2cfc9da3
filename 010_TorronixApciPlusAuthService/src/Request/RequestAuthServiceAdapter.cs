/*
 * HTTP adapter that posts authentication requests as JSON to a fixed "request" path under the
 * configured base URL. The typed overload serializes AuthReqMsg1 and parses the reply as
 * AuthRespMsg, while the byte-array overload returns the raw reply body. Both create their own
 * HttpClient per call and treat only status 200 as success.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Torronix.ApciPlus.AuthService.Request
{
    public interface IRequestAuthServiceAdapter
    {
        Task<AuthRespMsg> Request(AuthReqMsg1 request);

        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        Task<string> Request(byte[] request);
    }

    public class RequestAuthServiceAdapter : IRequestAuthServiceAdapter
    {
        private readonly string requestEndPoint = "request";
        public RequestAuthServiceAdapter(Uri authorizationUrl)
        {
            AuthorizationUrl = authorizationUrl;
        }
        public Uri AuthorizationUrl { get; }


        /// <summary>
        /// Serializes with the source-generated AuthReqMsg1Context and parses the reply with
        /// AuthRespMsgContext, so the shape of both types must stay covered by those contexts.
        /// </summary>
        internal static async Task<AuthRespMsg> PostAsyncAsJson(Uri uri, AuthReqMsg1 req)
        {
            using HttpClient client = new HttpClient();
            var content = new StringContent(JsonSerializer.Serialize(req, typeof(AuthReqMsg1), AuthReqMsg1Context.Default), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            try
            {
                response = await client.PostAsync(uri, content);
            }
            catch (Exception exc)
            {
                // Only failures thrown by PostAsync itself are wrapped here, with the target URI
                // in the message; errors while reading or parsing the body propagate unwrapped.
                throw new Exception($"Failed to post message to AOL at {uri}.", exc);
            }

            // The check is for exactly 200, so any other code, including other 2xx codes such as
            // 201 or 204, goes to the throw branch.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonSerializer.Deserialize<AuthRespMsg>(await response.Content.ReadAsStringAsync(), AuthRespMsgContext.Default.AuthRespMsg);
            }
            else
            {
                // The message is built from HttpResponseMessage.ToString (status line and
                // headers), not from the response body.
                throw new HttpRequestException(response.ToString());
            }
        }

        public async Task<AuthRespMsg> Request(AuthReqMsg1 request)
        {
            // Builds the target URI on every call from the current AuthorizationUrl.
            return await PostAsyncAsJson(new Uri(AuthorizationUrl, requestEndPoint), request);
        }


        /// <summary>
        /// Virtual, so a subclass can replace the whole raw HTTP exchange.
        /// </summary>
        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public virtual async Task<string> Request(byte[] request)
        {
            var uri = new Uri(AuthorizationUrl, requestEndPoint);
            using HttpClient client = new HttpClient();
            // System.Text.Json writes a byte array as one base64 JSON string, so the bytes {1,2,3}
            // are sent as the body "AQID" in quotes.
            var content = new StringContent(JsonSerializer.Serialize(request, typeof(byte[]), ByreArrayContext.Default), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            try
            {
                response = await client.PostAsync(uri, content);
            }
            catch (Exception exc)
            {
                throw new Exception($"Failed to post message to AOL at {uri}.", exc);
            }

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The body is returned as received; no JSON parsing or unquoting is done on this
                // path.
                return await response.Content.ReadAsStringAsync();
            }
            else
            {
                throw new HttpRequestException(response.ToString());
            }
        }
    }
}
