/*
 * Gets a signed upload URL from the backend and uploads a local file to it. GetResourceUrl posts
 * the serialized request through the backend HTTP service and deserializes the reply into a
 * ResourceUrl. UploadFile calls GetResourceUrl first, then streams the file as a POST to the
 * returned URL using the httpClient inherited from HttpService, and returns that URL. Node
 * information and key calculation are not served here and throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ElvaRo.Infrastructure.Domain;
using ElvaRo.Infrastructure.Domain.ProdComOnline;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Core.Interfaces;
using ProdComOnline.Types.Features.CalculateKey;
using ProdComOnline.Types.Features.NodeInformation;
using INodeInformationResponse = ProdComOnline.Types.Features.NodeInformation.INodeInformationResponse;

namespace ElvaRo.Infrastructure.Services
{
    internal class ProdComOnlineService : HttpService, IProdComOnlineService
    {
        /// <summary>
        /// Relative path resolved by the backend HTTP service; only GetResourceUrl uses it.
        /// </summary>
        internal const string RelativePath = "prodcom/v3/resource/getresourceurl";

        private readonly ILogService logService;
        private readonly IBackendHttpService backendHttpService;
        private readonly ISerializer serializer;

        public ProdComOnlineService(
            ILogService logService,
            IBackendHttpService backendHttpService,
            ISerializer serializer)
        {
            ArgumentNullException.ThrowIfNull(logService);
            ArgumentNullException.ThrowIfNull(backendHttpService);
            ArgumentNullException.ThrowIfNull(serializer);

            this.logService = logService;
            this.backendHttpService = backendHttpService;
            this.serializer = serializer;
        }

        public async Task<ResourceUrl> GetResourceUrl(GetResourceUrlRequest request)
        {
            var json = this.serializer.SerializeToJson(request, true);

            var response = await this.backendHttpService.PostAsync(
                RelativePath,
                new StringContent(json, Encoding.UTF8, "application/json"));

            // A non-success status throws HttpRequestException here, before the body is read or
            // deserialized.
            response.EnsureSuccessStatusCode();

            var content = await response.ReadAsGzipStringAsync();
            return this.serializer.DeserializeFromJson<ResourceUrl>(content);
        }

        public async Task<string> UploadFile(FileInfo file, ResourceType resourceType)
        {
            // Timing starts before the URL lookup, so the logged duration covers both the signed
            // URL request and the upload itself.
            var stopwatch = Stopwatch.StartNew();
            var signedUrl = await this.GetResourceUrl(new GetResourceUrlRequest(file.Name, resourceType));
            using (var fs = file.OpenRead())
            using (var byteContent = new StreamContent(fs))
            {
                byteContent.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
                
                // The upload goes to the absolute signed URL through the inherited client, not
                // through the backend service, so RelativePath plays no part here.
                using var request = GetUploadRequest(signedUrl.Url);
                request.Content = byteContent;

                var response = await this.httpClient.SendAsync(request);

                // The whole body is awaited and discarded, and the status is checked only after
                // that.
                await response.Content.ReadAsStringAsync();

                response.EnsureSuccessStatusCode();
                
                stopwatch.Stop();
                this.logService.Info($"Upload of {file.Name} succeeded in [{stopwatch.Elapsed}]");
                
                // The value returned is the signed URL the file was sent to, not anything taken
                // from the upload response.
                return signedUrl.Url;
            }
        }

        private static HttpRequestMessage GetUploadRequest(string url)
        {
            var request = CreateHttpRequestMessage(HttpMethod.Post, url);
            request.Headers.TryAddWithoutValidation("Content-Type", "application/zip");

            return request;
        }

        private static HttpRequestMessage CreateHttpRequestMessage(HttpMethod method, string url)
        {
            // Every request built here asks for HTTP version 2.0.
            return new HttpRequestMessage(method, url)
            {
                Version = new Version(2, 0)
            };
        }


        public Task<INodeInformationResponse> GetNodeInformationAsync(INodeInformationRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<ICalculateKeyResponse> CalculateKey(ICalculateKeyRequest request)
        {
            throw new NotSupportedException();
        }
    }
}
