/*
 * Thin ITokenAuthService that forwards every member to one injected ITokenAuthServiceAdapter and
 * keeps no state of its own.
 */
using System.Net.Security;

namespace Torronix.ApciPlus.AuthService.Token
{
    public class TokenAuthService : ITokenAuthService
    {
        private readonly ITokenAuthServiceAdapter adapter;
        public TokenAuthService(ITokenAuthServiceAdapter adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// Each read creates a new delegate bound to the adapter's default-interface
        /// GetAuthRequestBytes. This binding works because the field is typed as the interface.
        /// </summary>
        public Func<string, string, byte[]> HttpMessageBuilder { get => adapter.GetAuthRequestBytes; }

        public RemoteCertificateValidationCallback GetCertificateValidationCallback() =>
            adapter.GetCertificateValidationCallback();

        public Task<string> GetAuthTokenAsync() => adapter.GetAuthTokenCallBackAsync();
    }
}
