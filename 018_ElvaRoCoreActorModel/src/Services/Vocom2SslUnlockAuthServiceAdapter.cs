/*
 * Sends an authentication request to the backend and returns its response. The request is
 * serialized to JSON and posted to the fixed path. The status is checked, and then the gzip-read
 * body is deserialized into the concrete response type.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.Interfaces;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElvaRo.Core.ActorModel.Services
{
    /// <summary>
    /// Adapter that bridges <see cref="IBackendHttpService"/> to the
    /// <see cref="IAuthService"/> contract.
    /// Relative path: <c>map/vocom/api</c>.
    /// </summary>
    internal class Vocom2SslUnlockAuthServiceAdapter : IAuthService
    {
        private readonly IBackendHttpService backendHttpService;
        private readonly ISerializer serializer;
        private const string RelativePath = "map/vocom/api";

        public Vocom2SslUnlockAuthServiceAdapter(IBackendHttpService backendHttpService, ISerializer serializer)
        {
            ArgumentNullException.ThrowIfNull(backendHttpService, nameof(backendHttpService));
            ArgumentNullException.ThrowIfNull(serializer, nameof(serializer));
            this.backendHttpService = backendHttpService;
            this.serializer = serializer;
        }

        public async Task<IAuthServiceResponse> RequestAsync(IAuthServiceRequest request)
        {
            var requestContent = serializer.SerializeToJson(request, true);
            // No encoding or media type is passed, so the body goes out with StringContent's
            // defaults of UTF-8 and text/plain.
            var httpRequestContent = new StringContent(requestContent);

            var httpResponse = await backendHttpService.PostAsync(RelativePath, httpRequestContent);
            // A non-success status throws HttpRequestException. Nothing here catches it, so it
            // propagates straight to the caller.
            httpResponse.EnsureSuccessStatusCode();

            var responseContent = await httpResponse.ReadAsGzipStringAsync();

            // Deserializes into the concrete AuthServiceResponse, which is returned through the
            // interface type.
            return serializer.DeserializeFromJson<AuthServiceResponse>(responseContent);
        }
    }
}
