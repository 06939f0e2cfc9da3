/*
 * Turns the injected IAuthServiceAdapter's asynchronous calls into synchronous ones: each overload
 * passes its request to the adapter inside TaskRunner.RunSync and returns what that call yields,
 * so callers never await.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.AuthService
{
    public class AuthService : IAuthService
    {
        private readonly IAuthServiceAdapter adapter;
        public AuthService(IAuthServiceAdapter adapter)
        {
            this.adapter = adapter;
        }
        /// <summary>
        /// The adapter's result type allows null, and it is returned unchanged, so a null response
        /// from the adapter reaches the caller as null.
        /// </summary>
        public AuthRespMsg Request(AuthReqMsg1 req)
        {
            return TaskRunner.RunSync(async () =>
            {
                return await adapter.Request(req!);
            });
        }

        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public string Request(byte[] req)
        {
            return TaskRunner.RunSync(async () =>
            {
                return await adapter.Request(req);
            });
        }
    }
}
