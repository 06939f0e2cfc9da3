/*
 * Contract that AuthService delegates to: a typed request that resolves to a possibly null
 * AuthRespMsg, and a byte-array request that resolves to the response as a string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Threading.Tasks;
using Torronix.ApciPlus.AuthService.Request;

namespace Torronix.ApciPlus.AuthService
{
    public interface IAuthServiceAdapter
    {
        Task<AuthRespMsg?> Request(AuthReqMsg1 request);

        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        Task<string> Request(byte[] request);
    }
}
