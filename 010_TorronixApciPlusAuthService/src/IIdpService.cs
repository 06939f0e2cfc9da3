/*
 * Contract for fetching a token string asynchronously, with attributes that flag the call as
 * unsuitable for trimmed or ahead-of-time builds.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.AuthService
{
    public interface IIdpService
    {
        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        Task<string> GetTokenAsync();
    }
}
