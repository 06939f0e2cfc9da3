/*
 * Implements LoadConceptsAsync for the online case. It asks the backend for concepts with an HTTP
 * GET and deserializes the JSON reply into a LoadConceptsResponse. Any exception on the way is
 * caught: AreConceptsDownloaded is cleared and the method returns null instead of throwing.
 */
using System.Net.Http;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ProdComOnline.Types.Features.Concepts;

namespace ElvaRo.Core.ActorModel.Services.Concept
{
    [InternetConnectivity(InternetConnectivityType.Online)]
    internal class OnlineConceptService : ConceptServiceBase
    {
        private readonly DownloadOptions options;
        private readonly IBackendHttpService backendHttpService;
        private readonly ISerializer serializer;
        private readonly ILogService logService;

        public OnlineConceptService(
            DownloadOptions options,
            IBackendHttpService backendHttpService,
            ISerializer serializer,
            ILogService logService) : base(logService, serializer, options)
        {
            // All four dependencies are required; the same options, serializer and log service are
            // also passed to the base class.
            ArgumentNullException.ThrowIfNull(options);
            ArgumentNullException.ThrowIfNull(backendHttpService);
            ArgumentNullException.ThrowIfNull(serializer);
            ArgumentNullException.ThrowIfNull(logService);
            this.options = options;
            this.backendHttpService = backendHttpService;
            this.serializer = serializer;
            this.logService = logService;
        }

        protected override async Task<ILoadConceptsResponse> LoadConceptsAsync(string userLanguage, IChassisIdentifier chassisIdentifier, long conceptVersion, int totalConceptsCount)
        {
            try
            {
                // The long concept version is turned into text with ToString, so 42 becomes "42".
                // The schema version comes from the download options.
                var request = new LoadConceptsRequest
                {
                    ConceptVersion = conceptVersion.ToString(),
                    UserLanguage = userLanguage,
                    SchemaVersion = options.ConceptsSchemaVersion,
                    TotalConceptsCount = totalConceptsCount
                };

                logService.Info("Loading concepts from backend service.");
                serializer.SerializeToJson(request, true);

                if (request is not LoadConceptsRequest loadConceptsRequest)
                {
                    logService.Error("Invalid request type.");
                    return null;
                }

                // Request fields become query parameters in this fixed order. With concept version
                // 42, language "de" and 10 concepts, the path is RelativePath followed by
                // ?conceptVersion=42&userLanguage=de&version=, then the schema version, then
                // &totalConceptsCount=10.
                string relativePath = $"{RelativePath}?conceptVersion={loadConceptsRequest.ConceptVersion}&userLanguage={loadConceptsRequest.UserLanguage}&version={loadConceptsRequest.SchemaVersion}&totalConceptsCount={loadConceptsRequest.TotalConceptsCount}";
                HttpResponseMessage response = await backendHttpService.GetAsync(relativePath);
                // A non-success status throws HttpRequestException here, and the catch below turns
                // that into a null result.
                response.EnsureSuccessStatusCode();
                // The body is read with ReadAsGzipStringAsync before it is deserialized into
                // LoadConceptsResponse.
                string result = await response.ReadAsGzipStringAsync();
                return serializer.DeserializeFromJson<LoadConceptsResponse>(result);
            }
            catch (Exception ex)
            {
                // Every exception, including HTTP and deserialization failures, marks the concepts
                // as not downloaded and returns null, so callers must treat null as a failure.
                AreConceptsDownloaded = false;
                logService.Error($"Error while receiving LoadConcepts Response. ERROR: '{ex.CreateReport()}'");
                return null;
            }
        }
    }
}
