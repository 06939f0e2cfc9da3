/*
 * Token-based authentication contract: supplies a TLS certificate validation callback, an async
 * token source and a builder that turns a token and host into request bytes.
 */
using System.Net.Security;

namespace Torronix.ApciPlus.AuthService.Token
{
    public interface ITokenAuthService : IAuthService
    {
        RemoteCertificateValidationCallback? GetCertificateValidationCallback();

        Func<string, string, byte[]> HttpMessageBuilder { get; }

        Task<string> GetAuthTokenAsync();
    }
}
