/*
 * Sends offline-mode requests to the backend: preparing offline packages, confirming their
 * download, and reporting usage. Each method serializes its request to JSON, posts it to a fixed
 * relative path through the backend HTTP service, and fails on a non-success status. The prepare
 * and confirm calls then decompress a gzip body and deserialize it. Any failure is logged and
 * rethrown, so callers still receive the exception.
 */
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using ElvaRo.Infrastructure.Interfaces;

namespace ElvaRo.Infrastructure.Services;

internal class OffiserService : IOffiserService
{
    /// <summary>
    /// Relative endpoint paths, one per operation, passed to the backend HTTP service.
    /// </summary>
    internal const string RelativePath = "offiser/v1/offline/prepare";
    internal const string ConfirmDownloadPath = "offiser/v1/offline/confirm/download";
    internal const string SendReportPath = "offiser/v1/offline/report";

    private readonly IBackendHttpService backendHttpService;
    private readonly ISerializer serializer;
    private readonly ILogService logService;
    public OffiserService(
        IBackendHttpService backendHttpService,
        IHeaderRepository headerRepository,
        ISerializer serializer,
        ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(backendHttpService);
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(logService);

        this.backendHttpService = backendHttpService;
        this.serializer = serializer;
        this.logService = logService;
    }

    public async Task<PrepareOfflineResponse> PrepareOffline(PrepareOfflineRequest request)
    {
        try
        {
            var json = serializer.SerializeToJson(request);
            // Preparation passes a 15-minute timeout; the other two posts pass none.
            var response = await backendHttpService.PostAsync(RelativePath, new StringContent(json, System.Text.Encoding.UTF8, "application/json"), timeout: TimeSpan.FromMinutes(15));
            response.EnsureSuccessStatusCode();

            // The response body is read as gzip-compressed and decompressed to a string before
            // deserializing.
            var content = await response.ReadAsGzipStringAsync();

            return serializer.DeserializeFromJson<PrepareOfflineResponse>(content);
        }
        catch (Exception ex)
        {
            logService.Error($"Error to PrepareOffline: '{ex.CreateReport()}'");
            // A bare throw rethrows the caught exception without resetting its stack trace.
            throw;
        }

    }
    public async Task ConfirmDownload(ConfirmDownloadRequest request, IHeader header)
    {
        try
        {
            var json = serializer.SerializeToJson(request);
            var response = await backendHttpService.PostAsync(ConfirmDownloadPath, new StringContent(json, System.Text.Encoding.UTF8, "application/json"));
            response.EnsureSuccessStatusCode();

            var content = await response.ReadAsGzipStringAsync();
            var result = serializer.DeserializeFromJson<ConfirmDownloadResponse>(content);
            // A success status is not enough: if any package is listed as failed, the whole
            // confirmation fails. This exception is caught just below, so it is logged before
            // reaching the caller.
            if (result.FailedOffiserPackages.Any())
            {
                // Example: failed chassis IDs 12 and 40 give the message "ConfirmDownload failed
                // for ChassisIds: 12,40".
                string chassysIdString = String.Join(',', result.FailedOffiserPackages.Select(x => x.ChassisId));
                throw new ProdComException($"ConfirmDownload failed for ChassisIds: {chassysIdString}");
            }
        }
        catch (Exception ex)
        {
            logService.Error($"Error to ConfirmDownload: '{ex.Message}'\n{ex.CreateReport()}");
            throw;
        }

    }
    public async Task SendReport(ReportUsageRequest request, IHeader header)
    {
        try
        {
            var json = serializer.SerializeToJson(request);
            var response = await backendHttpService.PostAsync(SendReportPath, new StringContent(json, System.Text.Encoding.UTF8, "application/json"));
            // Only the status is checked here; the report response body is never read.
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            logService.Error($"Error to SendReport: '{ex.CreateReport()}'");
            throw;
        }

    }
}
