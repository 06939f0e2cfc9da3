/*
 * Adapter that stores two caller-supplied callbacks and returns or invokes them on demand, adding
 * no logic of its own.
 */
using System.Net.Security;

namespace Torronix.ApciPlus.AuthService.Token
{
    public class TokenAuthServiceAdapter : ITokenAuthServiceAdapter
    {
        /// <summary>
        /// May be null, in which case GetCertificateValidationCallback returns null unchanged.
        /// </summary>
        private readonly RemoteCertificateValidationCallback? _certificateValidationCallback;
        private readonly Func<Task<string>> _authTokenCallback;

        public TokenAuthServiceAdapter(RemoteCertificateValidationCallback? certificateValidationCallback, Func<Task<string>> authTokenCallback)
        {
            _certificateValidationCallback = certificateValidationCallback;
            _authTokenCallback = authTokenCallback;
        }

        public RemoteCertificateValidationCallback GetCertificateValidationCallback() =>
            _certificateValidationCallback;
        /// <summary>
        /// Invokes the callback afresh on every call, with no caching of tokens. A null callback
        /// throws only at the first token request, not at construction.
        /// </summary>
        public virtual Task<string> GetAuthTokenCallBackAsync() => _authTokenCallback();
    }
}
