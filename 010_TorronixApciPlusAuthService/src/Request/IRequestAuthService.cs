/*
 * Synchronous request contract. One overload exchanges a typed AuthReqMsg1 for an AuthRespMsg; the
 * other posts raw bytes and returns the reply body as a string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.AuthService.Request
{
    public interface IRequestAuthService : IAuthService
    {
        public AuthRespMsg Request(AuthReqMsg1 req);

        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public string Request(byte[] req);
    }
}
