/*
 * Talks to a SOVD server over HTTP through sovdHttpService, with serializer and mapperService
 * turning JSON bodies into request, response and domain objects. DLT logging uses a trigger that
 * is created with POST, kept alive with PUT and removed with DELETE, while StreamDltLogsAsync
 * copies the raw event stream into size-limited files. Server-sent cyclic subscription events
 * become MonitorParametersResult items. UploadVehicleUpdateFilesAsync uploads supplier packages
 * first and then registers the vehicle package, passing progress to its caller through a channel
 * that one background task writes and the iterator reads.
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Channels;
using System.Net.ServerSentEvents;
using Sovd.Types;
using Sovd.Types.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Domain.Sovd;

namespace ElvaRo.Infrastructure.Services;

/// <summary>
/// Provides communication with SOVD (Service-Oriented Vehicle Diagnostics) servers using RESTCONF protocol (ISO 17978)
/// </summary>
internal partial class SovdService : ISovdService
{
    // Default timeout: 1 minute
    private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(1);

    /// <summary>
    /// The key is escaped but the value is only the literal true or false. For example, ("a/b", "x
    /// y", true) gives "a/b?x%20y=true", and a URL that already contains '?' gets '&amp;' instead.
    /// </summary>
    private static string AppendQueryParam(string url, string key, bool value)
    {
        var separator = url.Contains('?') ? '&' : '?';
        var valueText = value ? "true" : "false";
        return $"{url}{separator}{Uri.EscapeDataString(key)}={valueText}";
    }

    private static string BuildAbsoluteUrl(ISovdConnection connection, string endpoint)
    {
        var scheme = Uri.UriSchemeHttps;
        var baseUrl = connection.AccessUrl.Trim();
        if (!baseUrl.EndsWith('/'))
        {
            baseUrl += "/";
        }

        // The prefix check is case-insensitive and also matches "https". Any given scheme,
        // including plain http, is then replaced by the UriBuilder below.
        if (!baseUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
        {
            baseUrl = scheme + "://" + baseUrl;
        }
        var uriBuilder = new UriBuilder(baseUrl)
        {
            Scheme = scheme
        };
        var absoluteBase = uriBuilder.Uri;
        return new Uri(absoluteBase, endpoint).ToString();
    }

    /// <inheritdoc/>
    public async Task<DltTriggerResponse> CreateDltTriggerAsync(
        ISovdConnection connection,
        int lifetimeSeconds)
    {
        // The trigger body must carry the stream resource as an absolute URL, while the POST
        // itself goes to the relative triggers endpoint.
        var resource = BuildAbsoluteUrl(connection, DltStreamResourceEndpoint);
        logService.Debug($"Creating DLT trigger: POST {DltTriggersEndpoint}");

        var triggerRequest = new DltTriggerRequest
        {
            Resource = resource,
            TriggerCondition = new DltTriggerCondition
            {
                ConditionType = "OnChange"
            },
            Lifetime = lifetimeSeconds
        };

        var triggerContent = serializer.SerializeToJson(triggerRequest);
        using var httpContent = new StringContent(triggerContent, Encoding.UTF8);
        httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
        var response = await sovdHttpService.PostAsync(
            connection,
            DltTriggersEndpoint,
            httpContent).ConfigureAwait(false);

        // The body is read before the status check so that a failed request can still report the
        // server's error text.
        var json = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
        // A failed create throws, unlike update and delete further down, which only log a warning.
        if (!response.IsSuccessStatusCode)
        {
            var error = ExtractSovdError(json) ?? $"Failed to create DLT trigger. Status: {response.StatusCode}";
            logService.Error($"{error}, Response: {json ?? string.Empty}");
            throw new HttpCommunicationException("POST", BuildAbsoluteUrl(connection, DltTriggersEndpoint), new HttpRequestException(error));
        }

        // A body that deserializes to null is treated as a failure, so callers never receive a
        // null response.
        return serializer.DeserializeFromJson<DltTriggerResponse>(json)
            ?? throw new InvalidOperationException("DLT trigger response was empty.");
    }

    /// <inheritdoc/>
    public async Task UpdateDltTriggerLifetimeAsync(
        ISovdConnection connection,
        string triggerId,
        int lifetimeSeconds)
    {
        // The trigger id is escaped so that characters such as '/' or '?' stay inside one path
        // segment.
        var endpoint = string.Format(DltTriggerEndpointTemplate, Uri.EscapeDataString(triggerId));
        logService.Debug($"Updating DLT trigger lifetime: PUT {endpoint}");

        var updateRequest = new DltTriggerUpdateRequest
        {
            Lifetime = lifetimeSeconds
        };

        var triggerContent = serializer.SerializeToJson(updateRequest);
        using var httpContent = new StringContent(triggerContent, Encoding.UTF8);
        httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
        var response = await sovdHttpService.PutAsync(
            connection,
            endpoint,
            httpContent).ConfigureAwait(false);

        // Failure is only logged and the method returns normally, so a missed lifetime extension
        // is not visible to the caller.
        if (!response.IsSuccessStatusCode)
        {
            var errorContent = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
            var error = ExtractSovdError(errorContent) ?? $"Failed to update DLT trigger lifetime. Status: {response.StatusCode}";
            logService.Warn(error);
        }
    }

    /// <inheritdoc/>
    public async Task DeleteDltTriggerAsync(ISovdConnection connection, string triggerId)
    {
        var endpoint = string.Format(DltTriggerEndpointTemplate, Uri.EscapeDataString(triggerId));
        logService.Debug($"Deleting DLT trigger: DELETE {endpoint}");

        var response = await sovdHttpService.DeleteAsync(connection, endpoint).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            var responseContent = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
            logService.Warn($"Failed to delete DLT trigger {triggerId}. Status: {response.StatusCode}, Response: {responseContent ?? string.Empty}");
        }
    }

    /// <inheritdoc/>
    public async Task StreamDltLogsAsync(
        ISovdConnection connection,
        string observedResourceUrl,
        Func<string> filePathFactory,
        long fileSizeLimit,
        CancellationToken cancellationToken)
    {
        logService.Debug($"Opening DLT SSE stream: GET {observedResourceUrl}");

        // ResponseHeadersRead returns as soon as the headers arrive, so the open-ended event
        // stream is read as it comes in rather than buffered in full.
        using var response = await sovdHttpService.GetAsync(
            connection,
            observedResourceUrl,
            0,
            httpCompletionOption: HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);

        if (!response.IsSuccessStatusCode)
        {
            // This error path reads the plain content, unlike the other methods, which use
            // ReadAsGzipStringAsync.
            var responseContent = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            var error = ExtractSovdError(responseContent) ?? $"Failed to open DLT SSE stream. Status: {response.StatusCode}";
            logService.Error(error);
            throw new HttpCommunicationException("GET", observedResourceUrl, new HttpRequestException(error));
        }

        using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        // Because of await using, rollingStream is disposed before stream and response, which were
        // declared earlier.
        await using var rollingStream = new RollingFileStream(fileSizeLimit, filePathFactory);

        var buffer = new byte[4096];
        int bytesRead;
        // The loop ends only when the server closes the stream (ReadAsync returns 0) or when
        // cancellationToken throws. Each chunk of up to 4096 bytes is handed unchanged to the
        // rolling file writer.
        while ((bytesRead = await stream.ReadAsync(buffer, cancellationToken).ConfigureAwait(false)) > 0)
        {
            await rollingStream.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Lists the vehicle-update triggers and deletes those whose observed resource equals
    /// statusResource, compared case-insensitively.
    /// </summary>
    private async Task DeleteExistingSseTriggersAsync(ISovdConnection connection, string statusResource)
    {
        var response = await GetSovdContentAsync(connection, VehicleUpdateTriggersEndpoint).ConfigureAwait(false);
        var triggersResponse = serializer.DeserializeFromJson<Response19>(response);

        // A null response, null Items or no match all give an empty list. Triggers with an empty
        // Id are skipped because they cannot be addressed.
        var triggerIds = triggersResponse?.Items?
            .Where(trigger =>
                !string.IsNullOrEmpty(trigger.Id) &&
                string.Equals(trigger.Observed_resource, statusResource, StringComparison.OrdinalIgnoreCase))
            .Select(trigger => trigger.Id)
            .ToList()
            ?? [];

        foreach (var triggerId in triggerIds)
        {
            // Only HttpCommunicationException is caught, so one failed delete does not stop the
            // rest. Other exception types still propagate to the caller.
            try
            {
                var deleteEndpoint = $"apps/vehicle-update/triggers/{Uri.EscapeDataString(triggerId)}";
                logService.Debug($"Deleting existing SSE trigger: DELETE {deleteEndpoint}");
                var deleteResponse = await sovdHttpService.DeleteAsync(connection, deleteEndpoint).ConfigureAwait(false);
                if (!deleteResponse.IsSuccessStatusCode)
                {
                    var responseContent = await deleteResponse.ReadAsGzipStringAsync().ConfigureAwait(false);
                    logService.Warn($"Failed to delete existing SSE trigger {triggerId}. Status: {deleteResponse.StatusCode}, Response: {responseContent ?? string.Empty}");
                }
            }
            catch (HttpCommunicationException ex)
            {
                // Fire-and-forget cleanup; do not fail monitor setup
                logService.Warn($"Delete SSE trigger failed for {triggerId}. Exception: {ex.Message}");
            }
        }
    }

    private IVehicleUpdateStatus? DeserializeVehicleUpdateStatus(string data)
    {
        var mappedDto = serializer.DeserializeFromJson<Response8>(data);
        // Returns null instead of mapping when the JSON deserializes to nothing.
        return mappedDto is not null ? mapperService.Map<IVehicleUpdateStatus>(mappedDto) : null;
    }
    
    private async IAsyncEnumerable<MonitorParametersResult> MonitorParametersAsync(
        DataResourceResponse dataResourceResponse,
        string eventSourceUrl,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Cancellation is applied to the source enumeration, so cancelling ends the loop at the
        // next event.
        await foreach (var item in dataResourceResponse.ResponseStream
            .WithCancellation(cancellationToken)
            .ConfigureAwait(false))
        {
            CyclicSubscriptionEvent? sseEvent = null;
            CyclicSubscriptionEventPayload? payload;
            // An event that fails to deserialize is logged and skipped, and the enumeration
            // carries on.
            try
            {
                sseEvent = serializer.DeserializeFromJson<CyclicSubscriptionEvent>(item.Data);
            }
            catch (Exception ex)
            {
                logService.Warn($"Failed to deserialize SSE event: {ex.Message}");
                continue;
            }

            payload = sseEvent?.Payload;

            // This also covers a null event or a null payload, because of the null-conditional
            // chain.
            if (payload?.Data is null)
            {
                continue;
            }

            var listParameterOutputs = mapperService.Map<IReadOnlyList<ListParameterOutput>>(payload.Data);
            var parameter = new Parameter
            {
                Id = new Doid { Code = payload.Id ?? string.Empty },
                ParameterValues = listParameterOutputs
            };

            // An event that has both data and errors yields its values together with an exception
            // built from the first error's message only. Progress is always 0 here.
            yield return new MonitorParametersResult
            {
                Parameter = parameter,
                Progress = 0,
                // Keep SSE diagnostics as error notifications even when data values are present.
                Error = payload.Errors?.Count > 0
                    ? new HttpCommunicationException("SSE", eventSourceUrl, new HttpRequestException(payload.Errors[0].Error?.Message))
                    : null
            };
        }
    }

    /// <inheritdoc/>
    public async IAsyncEnumerable<IFilePushResult> UploadVehicleUpdateFilesAsync(
        ISovdConnection connection,
        ISovdVehicleUpdatePushFilesCommand vehicleUpdate,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Only process uploads for connections that support file push
        if (!SupportsFilePush(connection))
        {
            // For connections without file-push support, the caller still receives exactly one
            // completed result.
            yield return new FilePushResult { Progress = 100 };
            yield break;
        }

        var artifactFiles = vehicleUpdate.Files
            .Select(file => (File: file, FileInfo: ResolveStorageFile(file.Name)))
            .ToList();

        // Single throws unless exactly one file is of type VehiclePackage.
        var vehiclePackage = artifactFiles.Single(item => item.File.Type == SovdVehicleUpdatePushFileType.VehiclePackage);
        var supplierPackages = artifactFiles
            .Where(item => item.File.Type == SovdVehicleUpdatePushFileType.Artifact)
            .ToList();

        // The total is the length of every file in the command, and progress percentages are
        // derived from it.
        var totalBytes = artifactFiles.Sum(item => item.FileInfo.Length);
        var uploadedBytes = 0L;
        var lastReportedProgress = -1L;
        var progressChannel = Channel.CreateUnbounded<IFilePushResult>();

        // This may be invoked by the upload calls, so both counters are updated with Interlocked.
        // A result is posted only when the computed percentage differs from the last one; because
        // lastReportedProgress starts at -1, the first call always posts.
        void ReportUploadProgress(long bytesRead)
        {
            var reportedBytes = Interlocked.Add(ref uploadedBytes, bytesRead);
            var currentProgress = CalculateUploadProgress(reportedBytes, totalBytes);
            var previousProgress = Interlocked.Exchange(ref lastReportedProgress, currentProgress);
            if (previousProgress != currentProgress)
            {
                progressChannel.Writer.TryWrite(new FilePushResult { Progress = (uint)currentProgress });
            }
        }

        // The task is started without being awaited. It runs alongside the loop below and reports
        // only through the channel.
        readProgresses();

        // The loop ends when the writer completes. If the writer completed with an exception,
        // ReadAllAsync rethrows it here in the caller's enumeration.
        await foreach (var uploadProgress in progressChannel.Reader.ReadAllAsync(cancellationToken))
        {
            yield return uploadProgress;
        }
        yield break;

        // Uploads the supplier packages one after another, then registers the vehicle package,
        // which yields the update package id.
        async Task readProgresses()
        {
            try
            {
                foreach (var supplierPackage in supplierPackages)
                {
                    // Cancellation is checked before each supplier package. An upload that is
                    // already running is not given the token.
                    cancellationToken.ThrowIfCancellationRequested();
                    await UploadVehicleUpdateBulkDataSoftwarePackageAsync(
                        connection,
                        supplierPackage.FileInfo,
                        supplierPackage.File.Sha256,
                        ReportUploadProgress).ConfigureAwait(false);
                }

                var updatePackageId = await RegisterVehicleUpdatePackageAsync(
                    connection,
                    vehiclePackage.FileInfo,
                    vehiclePackage.File.Sha256,
                    ReportUploadProgress).ConfigureAwait(false);

                // The final 100% result carries the package id and is written before Complete, so
                // the reader sees it as the last item.
                progressChannel.Writer.TryWrite(new FilePushResult
                {
                    Progress = 100,
                    UpdatePackageId = updatePackageId
                });
                progressChannel.Writer.Complete();
            }
            catch (Exception ex)
            {
                // Completing with the exception, instead of only logging it, makes the reader loop
                // fail rather than wait forever for more items.
                progressChannel.Writer.Complete(ex);
            }
        }
    }
}
