/*
 * Drives the backend certificate lifecycle for one chassis over three POST endpoints: request,
 * retrieve and acknowledge, each keyed by the chassis series and number in the query string.
 * RequestCertificatesAsync runs submit and then retrieve in that order, because retrieval needs
 * the request IDs that the submit reply returns. AcknowledgeCertificatesAsync is a separate call
 * that reports installation results. Every call serializes its payload with JsonConvert, logs the
 * endpoint and the raw reply at debug level, checks the status, deserializes the reply through
 * ISerializer into a wrapper and drops entries whose response is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using Sovd.Backend.Types;
using Sovd.Types.Interfaces;
using Newtonsoft.Json;

namespace ElvaRo.Infrastructure.Services
{
    internal class SovdCertificateOperationsService : ISovdCertificateOperationsService
    {
        private readonly IBackendHttpService backendHttpService;
        private readonly ISerializer serializer;
        private readonly ILogService logService;
        /// <summary>
        /// Format slots: {0} takes the series and {1} the number, inserted verbatim by
        /// string.Format; series "AB" and number "123" give
        /// sovd-operations/v1/api/certificate/request?Series=AB&amp;Number=123.
        /// </summary>
        private const string RequestCertificatesEndpointTemplate = "sovd-operations/v1/api/certificate/request?Series={0}&Number={1}";
        private const string RetrieveCertificatesEndpointTemplate = "sovd-operations/v1/api/certificate/retrieve?Series={0}&Number={1}";
        private const string AcknowledgeCertificatesEndpointTemplate = "sovd-operations/v1/api/certificate/acknowledge?Series={0}&Number={1}";

        public SovdCertificateOperationsService(
            IBackendHttpService backendHttpService,
            ISerializer serializer,
            ILogService logService)
        {
            this.backendHttpService = backendHttpService;
            this.serializer = serializer;
            this.logService = logService;
        }

        /// <summary>
        /// The access token travels only in the submit payload; the retrieval step sends none. An
        /// empty csrItems list still posts an empty batch, then a retrieval with an empty ID list,
        /// and returns an empty result.
        /// </summary>
        public async Task<IReadOnlyList<IssuedCertificate>> RequestCertificatesAsync(
            IChassisIdentifier chassisIdentifier,
            IReadOnlyList<CertificateSigningRequest> csrItems,
            string accessToken)
        {
            // Step 1: Submit certificate signing requests and get the backend-assigned request IDs
            var requestIds = await this.SubmitCertificateRequestsAsync(chassisIdentifier, csrItems, accessToken)
                .ConfigureAwait(false);

            // Step 2: Retrieve the issued certificate chains using those request IDs
            return await this.RetrieveCertificatesAsync(chassisIdentifier, requestIds).ConfigureAwait(false);
        }

        /// <summary>
        /// A null identifier or null properties become empty strings, giving for example
        /// ...?Series=&amp;Number= rather than an exception.
        /// </summary>
        private static (string Series, string Number) GetChassisParams(IChassisIdentifier chassisIdentifier)
        {
            // Explicit defaulting required: chassisIdentifier.Series / .Number are declared non-null
            // by IChassisIdentifier so the compiler may not warn, but property values can be null at runtime.
            var series = chassisIdentifier?.Series ?? string.Empty;
            var number = chassisIdentifier?.Number ?? string.Empty;
            return (series, number);
        }

        /// <summary>
        /// Submits the CSR batch to the backend and returns the request IDs from the response.
        /// </summary>
        private async Task<IReadOnlyList<string>> SubmitCertificateRequestsAsync(
            IChassisIdentifier chassisIdentifier,
            IReadOnlyList<CertificateSigningRequest> csrItems,
            string accessToken)
        {
            // Chassis parameters are worked out again in each of the three calls, so each endpoint
            // depends only on that call's own chassisIdentifier argument.
            var (series, number) = SovdCertificateOperationsService.GetChassisParams(chassisIdentifier);
            var endpoint = string.Format(
                SovdCertificateOperationsService.RequestCertificatesEndpointTemplate,
                series,
                number);

            this.logService.Debug($"Submitting CSRs to backend: POST {endpoint}");

            // Use JsonConvert directly for backend JSON to honour [JsonProperty]/[JsonRequired] on all object properties.
            var requestDto = new CertificateApplicationRequest
            {
                Token = accessToken,
                Items = csrItems.Select(c => new CertificateApplicationRequestItem
                {
                    Csr = c.Csr,
                    RootSubjectKey = c.RootSubjectKey,
                    PublicKey = c.PublicKey,
                    Reason = CertificateReason.Production,
                    Timestamp = c.Timestamp,
                    Signature = c.Signature,
                    RequestId = c.RequestId,
                    SignatureAlgorithm = c.SignatureAlgorithm
                }).ToList()
            };

            // Each serialized item has Reason fixed to Production; its other fields are copied
            // from the matching CertificateSigningRequest.
            var content = JsonConvert.SerializeObject(requestDto);
            using var httpContent = new StringContent(content, Encoding.UTF8);
            httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            // ConfigureAwait(false) here and throughout lets continuations run without the
            // caller's synchronization context.
            var response = await this.backendHttpService.PostAsync(endpoint, httpContent).ConfigureAwait(false);
            // The body is read before EnsureSuccessStatusCode, so the debug log below also records
            // the backend's reply on error statuses.
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            this.logService.Debug($"POST {endpoint} [{(int)response.StatusCode}]: {responseContent}");

            response.EnsureSuccessStatusCode();

            // If the serializer returns null, this throws HttpRequestException, the same type that
            // EnsureSuccessStatusCode raises on a failed status.
            var wrapper = this.serializer
                .DeserializeFromJson<CertificateApplicationResponseIListBaseCertificateResponse>(responseContent)
                ?? throw new HttpRequestException($"Failed to deserialize certificate application response from {endpoint}");

            // A null Result yields an empty list. Entries without a Response or RequestId are
            // dropped, so three CSRs with one ID-less reply return two IDs, in the backend's
            // order.
            return (wrapper.Result ?? new List<CertificateApplicationResponse>())
                .Where(r => r?.Response?.RequestId != null)
                .Select(r => r.Response.RequestId)
                .ToList();
        }

        /// <summary>
        /// Retrieves the issued certificate chains from the backend using the provided request IDs.
        /// </summary>
        private async Task<IReadOnlyList<IssuedCertificate>> RetrieveCertificatesAsync(
            IChassisIdentifier chassisIdentifier,
            IReadOnlyList<string> requestIds)
        {
            var (series, number) = SovdCertificateOperationsService.GetChassisParams(chassisIdentifier);
            var endpoint = string.Format(
                SovdCertificateOperationsService.RetrieveCertificatesEndpointTemplate,
                series,
                number);

            this.logService.Debug($"Retrieving certificate chains from backend: POST {endpoint}");

            // Use JsonConvert directly for backend JSON to honour [JsonProperty]/[JsonRequired] on all object properties.
            var retrievalDto = new CertificateRetrievalRequest
            {
                Token = null,
                Items = requestIds.Select(id => new CertificateRetrievalRequestItem { RequestId = id }).ToList()
            };

            // The retrieval payload has Token null and one item per request ID; for IDs ["a","b"]
            // it holds two items.
            var content = JsonConvert.SerializeObject(retrievalDto);
            using var httpContent = new StringContent(content, Encoding.UTF8);
            httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            // As in submit, the body is read and logged before the status check.
            var response = await this.backendHttpService.PostAsync(endpoint, httpContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            this.logService.Debug($"POST {endpoint} [{(int)response.StatusCode}]: {responseContent}");

            response.EnsureSuccessStatusCode();

            var wrapper = this.serializer
                .DeserializeFromJson<CertificateRetrievalResponseIListBaseCertificateResponse>(responseContent)
                ?? throw new HttpRequestException($"Failed to deserialize certificate retrieval response from {endpoint}");

            // Entries with a null Response are skipped. RequestId and CertificateChain are passed
            // through as received, so an IssuedCertificate holds whatever values the backend sent.
            return (wrapper.Result ?? new List<CertificateRetrievalResponse>())
                .Where(r => r?.Response != null)
                .Select(r => new IssuedCertificate(r.Response.RequestId, r.Response.CertificateChain))
                .ToList();
        }

        /// <summary>
        /// Reports each installation result's request ID, serial number, authority key, signature
        /// and algorithm to the backend under the same chassis query parameters, and returns the
        /// backend's per-request renewal timing. Unlike submit, this payload sets no token.
        /// </summary>
        public async Task<IReadOnlyList<CertificateAcknowledgementItem>> AcknowledgeCertificatesAsync(
            IChassisIdentifier chassisIdentifier,
            IReadOnlyList<CertificateInstallationResult> installationResults)
        {
            var (series, number) = SovdCertificateOperationsService.GetChassisParams(chassisIdentifier);
            var endpoint = string.Format(
                SovdCertificateOperationsService.AcknowledgeCertificatesEndpointTemplate,
                series,
                number);

            this.logService.Debug($"Acknowledging certificate installation to backend: POST {endpoint}");

            // Use JsonConvert directly for backend JSON to honour [JsonProperty]/[JsonRequired] on all object properties.
            var acknowledgementDto = new CertificateAcknowledgementRequest
            {
                Items = installationResults.Select(r => new CertificateAcknowledgementRequestItem
                {
                    RequestId = r.RequestId,
                    SerialNumber = r.SerialNumber,
                    AuthorityKey = r.AuthorityKey,
                    Signature = r.Signature,
                    SignatureAlgorithm = r.SignatureAlgorithm
                }).ToList()
            };

            // httpContent is disposed when the method returns, after the reply has been read.
            var content = JsonConvert.SerializeObject(acknowledgementDto);
            using var httpContent = new StringContent(content, Encoding.UTF8);
            httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            var response = await this.backendHttpService.PostAsync(endpoint, httpContent).ConfigureAwait(false);
            var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            this.logService.Debug($"POST {endpoint} [{(int)response.StatusCode}]: {responseContent}");

            response.EnsureSuccessStatusCode();

            var wrapper = this.serializer
                .DeserializeFromJson<CertificateAcknowledgementResponseIListBaseCertificateResponse>(responseContent)
                ?? throw new HttpRequestException($"Failed to deserialize certificate acknowledgement response from {endpoint}");

            // A null Result gives an empty list and entries with a null Response are dropped; each
            // remaining entry yields its RequestId with TimeUntilRenewalCheckInSeconds as
            // received.
            return (wrapper.Result ?? new List<CertificateAcknowledgementResponse>())
                .Where(r => r?.Response != null)
                .Select(r => new CertificateAcknowledgementItem(r.Response.RequestId, r.Response.TimeUntilRenewalCheckInSeconds))
                .ToList();
        }
    }
}
