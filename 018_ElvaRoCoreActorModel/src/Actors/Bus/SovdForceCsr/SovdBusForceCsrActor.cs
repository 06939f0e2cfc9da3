/*
 * Runs a forced certificate renewal on a vehicle over SOVD as five awaited steps in one message
 * handler. CSRs are generated on the vehicle and sent to the backend for signing. The issued
 * certificates are installed on the vehicle in bulk, the vehicle's installation feedback is
 * acknowledged to the backend, and the backend's acknowledgements go back to the vehicle as RA
 * feedback. Private static helpers map each step's output into the next step's input, and progress
 * at 25, 50, 75, 90 and 100 percent is sent to the requester.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdForceCsr;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using Sovd.Types;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdForceCsr;

internal class SovdBusForceCsrActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly ISovdCertificateOperationsService sovdCertificateOperationsService;
    private readonly ILogService logService;
    private readonly IMapperService mapperService;

    public SovdBusForceCsrActor(
            ISovdService sovdService,
            ISovdCertificateOperationsService sovdCertificateOperationsService,
            ILogService logService,
            IMapperService mapperService)
        : base()
    {
        this.sovdService = sovdService;
        this.sovdCertificateOperationsService = sovdCertificateOperationsService;
        this.logService = logService;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        // Idle is the only behavior installed, so every SovdBusForceCsrMessage runs the full
        // chain.
        Become(Idle);
    }

    private void Idle() =>
        ReceiveAsync<SovdBusForceCsrMessage>(async message =>
        {
            var progress = new SingleProgress();
            var receiver = message.ReplyTo;
            var parent = Context.Parent;
            // Parent and Self are captured before the first await because later continuations use
            // ConfigureAwait(false) and may run where the actor Context cannot be used.
            var self = Context.Self;

            try
            {
                // Send initial progress to ReplyTo.
                receiver.Tell(new SovdBusForceCsrProgressMessage(progress));

                // Step 0: Send CSR request to device(s)
                var (csrs, generationTriggeredBy) = await ForceCsrAsync(message.Connection, message.Ecus).ConfigureAwait(false);
                // At each step the SingleProgress value and the ForceCsrResult percentage are set
                // to the same number, so the two stay equal.
                progress.UpdateProgress(25U);
                receiver.Tell(new SovdBusForceCsrProgressMessage(progress, new ElvaRo.Core.Interfaces.Results.ForceCsrResult { Progress = 25, CsrProgress = 25 }));

                // Step 1: Request certificates from backend
                logService.Debug("Requesting device certificates from backend.");
                // The generationTriggeredBy value reported by the vehicle in step 0 is forwarded
                // with the CSRs. The chassis id is null when ProductInformation is null and is
                // passed on as is.
                var issuedCertificates = await sovdCertificateOperationsService
                    .RequestCertificatesAsync(
                        message.ProductInformation?.ChassisId,
                        csrs,
                        generationTriggeredBy)
                    .ConfigureAwait(false);
                progress.UpdateProgress(50U);
                receiver.Tell(new SovdBusForceCsrProgressMessage(progress, new ElvaRo.Core.Interfaces.Results.ForceCsrResult { Progress = 50, CsrProgress = 50 }));

                // Step 2: Install certificates on the vehicle via SOVD bulk endpoint
                logService.Debug("Triggering bulk certificate installation on vehicle.");
                // Only the request id and certificate data of each issued certificate are sent to
                // the vehicle.
                var bulkInstallationRequest = BuildBulkInstallationRequest(issuedCertificates);
                var bulkInstallationResponse = await sovdService
                    .ForceBulkInstallationCertificatesAsync(
                        message.Connection!,
                        bulkInstallationRequest)
                    .ConfigureAwait(false);
                progress.UpdateProgress(75U);
                receiver.Tell(new SovdBusForceCsrProgressMessage(progress, new ElvaRo.Core.Interfaces.Results.ForceCsrResult { Progress = 75, CsrProgress = 75 }));

                // Step 3: Report installation results back to the backend
                logService.Debug("Acknowledging certificate installation to backend.");
                // If the vehicle returns no feedback list, an empty result list is acknowledged
                // instead of failing here.
                var installationResults = BuildInstallationResults(bulkInstallationResponse);
                var acknowledgementResult = await sovdCertificateOperationsService
                    .AcknowledgeCertificatesAsync(
                        message.ProductInformation?.ChassisId,
                        installationResults)
                    .ConfigureAwait(false);
                progress.UpdateProgress(90U);
                receiver.Tell(new SovdBusForceCsrProgressMessage(progress, new ElvaRo.Core.Interfaces.Results.ForceCsrResult { Progress = 90, CsrProgress = 90 }));

                // Step 4: Send RA feedback/acknowledgements to the vehicle via SOVD
                logService.Debug("Sending RA acknowledgement feedback to vehicle.");
                var raFeedbackRequest = BuildRaFeedbackRequest(acknowledgementResult);
                await sovdService
                    .BulkInstallationCertificatesRaFeedbackAsync(
                        message.Connection!,
                        raFeedbackRequest)
                    .ConfigureAwait(false);
                progress.UpdateProgress(100U);
                receiver.Tell(new SovdBusForceCsrProgressMessage(progress, new ElvaRo.Core.Interfaces.Results.ForceCsrResult { Progress = 100, CsrProgress = 100 }));

                progress.MarkAsCompleted();
                var completedMessage = new SovdBusForceCsrCompletedMessage(progress);
                receiver.Tell(completedMessage);
                // When the requester is the parent itself, it receives the completed message only
                // once.
                if (receiver != parent)
                {
                    parent.Tell(completedMessage);
                }
            }
            catch (Exception ex)
            {
                // A failure in any step, including the mapping helpers, lands here and skips the
                // remaining steps. Progress messages already sent are not withdrawn.
                HandleError(ex, mapperService, receiver, self, parent);
            }
        });

    /// <summary>
    ///     Sends CSR generation request(s) to the vehicle via SOVD API.
    /// </summary>
    /// <param name="connection">SOVD connection.</param>
    /// <param name="ecus">
    ///     ECU names to force CSR generation for. Empty/null targets all ECUs.
    /// </param>
    /// <returns>
    ///     A tuple containing the list of CSR responses and the
    ///     'generation triggered by' string from the vehicle.
    /// </returns>
    private async Task<(IReadOnlyList<CertificateSigningRequest> csrs, string generationTriggeredBy)> ForceCsrAsync(
        ISovdConnection connection,
        IReadOnlyList<string> ecus)
    {
        // Null becomes an empty list, and blank or whitespace-only names are dropped. For example,
        // ["A", " ", null] becomes ["A"], while [" "] becomes empty and falls into the all-ECU
        // branch.
        ecus = ecus?
            .Where(ecu => !string.IsNullOrWhiteSpace(ecu))
            .ToList() ?? new List<string>();

        // An empty filtered list selects a single call for all ECUs instead of one call per ECU.
        if (ecus.IsNullOrEmpty())
        {
            logService.Debug("Forcing CSR generation for all ECUs.");
            var (response, triggeredBy) = await sovdService.ForceGenerationCsrAllAsync(connection).ConfigureAwait(false);

            // A null response or a null Ecus list yields an empty list, so the result is zero CSRs
            // rather than an exception.
            var ecusList = response?
                              .Ecus?
                              .ToList()
                          ?? new List<EcuEntry>();

            // Flattens ECU, then tenant, then CSR item. Null tenant or CSR lists count as empty,
            // and items without a Csr are skipped, so one CertificateSigningRequest is produced
            // per usable item in the order returned.
            return (ecusList
                .SelectMany(ecu => ecu.Tenants ?? new List<TenantEntry>())
                .SelectMany(tenant => tenant.Response?.Csrs ?? new List<CsrItem>())
                .Where(csrItem => csrItem?.Csr is not null)
                .Select(csrItem => new CertificateSigningRequest(
                    csrItem.Csr.Request_id,
                    csrItem.Csr.Certificate_signing_request,
                    csrItem.Csr.Root_certificate_subject_key_identifier,
                    csrItem.Csr.Endorsement_public_key,
                    csrItem.Csr.Reason_for_requesting_certificate,
                    csrItem.Csr.Csr_timestamp,
                    csrItem.Csr.Endorsement_signature,
                    csrItem.Csr.Endorsement_signature_algorithm))
                .ToList(),
                triggeredBy);
        }

        logService.Debug($"Forcing CSR generation for {ecus.Count} ECU(s): {string.Join(", ", ecus)}");

        var responses = new List<EcuEntry>(ecus.Count);
        string generationTriggeredBy = null;
        // ECUs are requested one after another, and each call is awaited before the next ECU
        // starts.
        foreach (var ecu in ecus)
        {
            var (forceCsrForEcuResponse, tb) = await sovdService
                .ForceGenerationCsrForEcuAsync(connection, ecu)
                .ConfigureAwait(false);
            // The first non-null triggeredBy is kept. If earlier ECUs return null, a later ECU's
            // value is used, and the result stays null if every ECU returns null.
            if (generationTriggeredBy == null)
            {
                generationTriggeredBy = tb;
            }

            // A null response for an ECU is skipped, so that ECU contributes no CSRs and raises no
            // error.
            if (forceCsrForEcuResponse is not null)
            {
                responses.Add(new EcuEntry
                {
                    Ecu = forceCsrForEcuResponse.Ecu,
                    Tenants = forceCsrForEcuResponse.Tenants
                });
            }
        }

        // Applies the same flattening as the all-ECU branch to the per-ECU responses, which are
        // wrapped as EcuEntry values above.
        return (responses
            .SelectMany(ecu => ecu.Tenants ?? new List<TenantEntry>())
            .SelectMany(tenant => tenant.Response?.Csrs ?? new List<CsrItem>())
            .Where(csrItem => csrItem?.Csr is not null)
            .Select(csrItem => new CertificateSigningRequest(
                csrItem.Csr.Request_id,
                csrItem.Csr.Certificate_signing_request,
                csrItem.Csr.Root_certificate_subject_key_identifier,
                csrItem.Csr.Endorsement_public_key,
                csrItem.Csr.Reason_for_requesting_certificate,
                csrItem.Csr.Csr_timestamp,
                csrItem.Csr.Endorsement_signature,
                csrItem.Csr.Endorsement_signature_algorithm))
            .ToList(),
            generationTriggeredBy);
    }

    /// <summary>
    ///     Maps backend certificate bundles to the vehicle bulk installation
    ///     request format.
    /// </summary>
    /// <param name="issuedCertificates">
    ///     Issued certificates returned by backend.
    /// </param>
    /// <returns>
    ///     SOVD bulk installation request containing
    ///     <c>certificates</c> collection.
    /// </returns>
    private static BulkInstallationCertificatesRequest BuildBulkInstallationRequest(
        IReadOnlyList<IssuedCertificate> issuedCertificates)
    {
        // Produces one install item per issued certificate in the same order. Only the request id
        // and certificate data are copied.
        var certificates = issuedCertificates
            .Select(c => new CertificateInstallItem
            {
                Request_id = c.RequestId,
                Certificate_data = c.CertificateData,
            })
            .ToList();

        return new BulkInstallationCertificatesRequest
        {
            Certificates = certificates,
        };
    }

    /// <summary>
    ///     Maps vehicle installation feedback entries into neutral
    ///     acknowledgement payloads.
    /// </summary>
    /// <param name="bulkResponse">
    ///     Bulk installation response returned by SOVD.
    /// </param>
    /// <returns>
    ///     Installation results consumed by
    ///     <see cref="ISovdCertificateOperationsService"/>.
    /// </returns>
    private static IReadOnlyList<CertificateInstallationResult> BuildInstallationResults(
        BulkInstallationCertificatesResponse bulkResponse)
    {
        // A null feedback list gives an empty result, and null entries are dropped. The remaining
        // fields, including the acknowledgement result enum, are copied one to one in the
        // vehicle's order.
        return (bulkResponse?.Installation_feedback ?? new List<InstallationFeedbackItem>())
            .Where(r => r != null)
            .Select(r => new CertificateInstallationResult(
                r.Request_id,
                r.Certificate_serial_number,
                r.Authority_key_identifier,
                r.Ack_signature,
                r.Ack_signature_algorithm,
                r.Acknowledgement_result_enum))
            .ToList();
    }

    /// <summary>
    ///     Builds the RA ACK feedback request model from acknowledgement items.
    /// </summary>
    /// <param name="ackItems">Acknowledgement items returned by backend.</param>
    /// <returns>RA ACK request model for SOVD.</returns>
    private static RaAcksRequest BuildRaFeedbackRequest(
        IReadOnlyList<CertificateAcknowledgementItem> ackItems)
    {
        // A missing request id becomes an empty string and a missing renewal time becomes 0, so
        // every acknowledgement item yields an entry. For example, RequestId null with
        // TimeUntilRenewalCheckInSeconds 3600 gives an empty Request_id and 3600.
        var raAcks = ackItems
            .Select(a => new RaAckItem
            {
                Request_id = a.RequestId ?? string.Empty,
                Time_until_renewal_check_in_seconds = a.TimeUntilRenewalCheckInSeconds ?? 0,
            })
            .ToList();

        return new RaAcksRequest
        {
            Ra_acks = raAcks,
        };
    }
}
