/*
 * Synchronous front for an IRequestAuthServiceAdapter. Each overload wraps the adapter's
 * asynchronous call in TaskRunner.RunSync and hands back its result, so callers never see a Task.
 * All HTTP behaviour, including the exceptions, comes from the injected adapter.
 */
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.AuthService.Request
{
    public class RequestAuthService : IRequestAuthService
    {
        private readonly IRequestAuthServiceAdapter adapter;
        public RequestAuthService(IRequestAuthServiceAdapter adapter)
        {
            this.adapter = adapter;
        }

        public AuthRespMsg Request(AuthReqMsg1 req)
        {
            // The async lambda is run through TaskRunner.RunSync so that this method can return a
            // plain result.
            return TaskRunner.RunSync(async () =>
            {
                return await adapter.Request(req);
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
