/*
 * Exposes SOVD server work as async sequences of results. Parameter monitoring projects each
 * server-sent event into a parsed result, and when enumeration ends it asks the server to delete
 * the cyclic subscription named in the event URL. File pushing first validates the file list on
 * the caller's side. It then starts a background producer that uploads artifacts, runs and polls
 * an install session, and uploads the vehicle package. The producer writes progress into an
 * unbounded channel, and the caller's enumerator drains that channel and then awaits the producer.
 * Upload progress counters are shared by closures inside the producer and accumulate across all
 * files.
 */
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using Sovd.Types;
using Sovd.Types.Interfaces;
using System.Net.ServerSentEvents;
using System.Text.Json.Nodes;

namespace ElvaRo.Infrastructure.Services;

using Task = System.Threading.Tasks.Task;

internal partial class SovdService : ISovdService
{
    /// <summary>
    /// Reading the stream is delegated to EnumerateSseAsync, with a projection that parses each
    /// event's data into value objects. The finally block runs when the stream ends, when it
    /// throws, or when the consumer disposes the enumerator early, for example by leaving its await
    /// foreach.
    /// </summary>
    public async IAsyncEnumerable<MonitorParametersResult> MonitorParametersAsync(ISovdConnection connection, string eventSourceUrl, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        try
        {
            await foreach (var result in EnumerateSseAsync(
                               connection,
                               eventSourceUrl,
                               data =>
                               {
                                   var valueObjects = ParseMonitorParametersEventData(data);
                                   return new MonitorParametersResult(data, valueObjects);
                               },
                               cancellationToken: cancellationToken).ConfigureAwait(false))
            {
                yield return result;
            }
        }
        finally
        {
            // Remove the cyclic subscription on the server once monitoring ends.
            try
            {
                // The entity and subscription IDs are taken by position from the end of the
                // trimmed URL. For a URL ending in /a/E1/b/S1/c, segments[^2] is "S1" and
                // segments[^4] is "E1". URLs with fewer than four segments delete nothing and log
                // nothing.
                var segments = eventSourceUrl.TrimEnd('/').Split('/');
                if (segments.Length >= 4)
                {
                    var subscriptionId = segments[^2];
                    var entityId = segments[^4];
                    var deleteEndpoint = string.Format(CyclicSubscriptionDeleteEndpointTemplate, entityId, subscriptionId);
                    // The returned task is discarded, so this finally does not wait for the
                    // request. The catch below only sees exceptions raised synchronously while the
                    // call is being built or started.
                    _ = sovdHttpService.DeleteAsync(connection, deleteEndpoint);
                    logService.Debug($"Sent DELETE for cyclic subscription: {deleteEndpoint}");
                }
            }
            catch (Exception ex)
            {
                logService.Warn($"Failed to delete cyclic subscription: {ex.Message}");
            }
        }
    }

    /// <summary>
    /// This is an async iterator, so the argument and count checks below throw on the first
    /// MoveNextAsync, not when the method is called.
    /// </summary>
    public async IAsyncEnumerable<IFilePushResult> PushFilesAsync(ISovdConnection connection, IReadOnlyList<ISovdVehicleUpdatePushFile> files, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(files);

        if (files.Count == 0)
        {
            throw new SovdVehicleUpdatePushFilesEmptyException();
        }

        // Each file is paired with its FileInfo once, so sizes and names are read from one
        // snapshot throughout the push.
        var filesWithInfo = files
            .Select(f =>
            {
                var fileInfo = fileSystemService.GetFileInfo(f.Source);
                return (file: f, fileInfo);
            })
            .ToList();

        // VehiclePackage is required exactly once; Artifacts are optional and there may be
        // any number of them.
        var vehiclePackageFiles = filesWithInfo
            .Where(f => f.file.Type == SovdVehicleUpdatePushFileType.VehiclePackage)
            .ToList();

        // Zero or two VehiclePackage entries both end here, and the exception carries the actual
        // count.
        if (vehiclePackageFiles.Count != 1)
        {
            throw new SovdVehicleUpdatePushFilesInvalidVehiclePackageCountException(vehiclePackageFiles.Count);
        }

        var artifactFiles = filesWithInfo
            .Where(f => f.file.Type == SovdVehicleUpdatePushFileType.Artifact)
            .ToList();

        var vehiclePackage = vehiclePackageFiles[0];

        // The total spans every file in the list, so the percentage covers the whole push rather
        // than one file. For example, artifacts of 300 bytes plus a 700-byte package give 1000,
        // and after 150 uploaded bytes the reported progress is 15%.
        var totalBytes = filesWithInfo.Sum(f => f.fileInfo.Length);

        // If software packages should be transferred, check if the server supports the
        // "vehicle-update-software-packages" bulk data category first.
        if (artifactFiles.Count > 0)
        {
            var bulkDataCategories = await GetVehicleUpdateBulkDataCategoriesAsync(connection).ConfigureAwait(false);
            // The server's categories are checked for Items.Software, but a failure reports
            // VehicleUpdateSoftwarePackagesCategory.
            if (!bulkDataCategories.Contains(Items.Software))
            {
                throw new SovdBulkDataCategoryNotSupportedException(VehicleUpdateSoftwarePackagesCategory);
            }
        }

        // Several writers share this channel: the producer body and the upload and monitoring
        // callbacks. The only reader is the loop at the end of this method.
        var progressChannel = Channel.CreateUnbounded<IFilePushResult>(new UnboundedChannelOptions { SingleReader = true, SingleWriter = false });
        // These counters are never reset between files, so progress keeps rising across artifacts
        // and the vehicle package.
        long uploadedBytes = 0;
        // Initialize to -1 so the first call to Report(0) shows 0% instead of being
        // skipped due to the `percent > last` guard.
        long lastReportedProgress = -1;

        // Exceptions inside the body become a Failed result instead of faulting the task, and the
        // finally always completes the channel so the reader loop can end.
        Task producerTask = Task.Run(async () =>
        {
            // Every result carries the total file count, which is the number of artifacts plus one
            // for the vehicle package.
            FilePushResult Report(FilePushResultType resultType, string? filename, double? percentage = null) => new(resultType, artifactFiles.Count + 1, logService, filename, percentage);
            var report = Report;

            try
            {
                // The Connecting result is only logged; it is never written to the channel, so the
                // consumer does not receive it.
                report(FilePushResultType.Connecting, null).LogResult();

                // The server may not support cyclic subscriptions. Proceed anyway if unclear.
                var cyclicSubscriptionsSupported = await SupportsCyclicSubscriptionsAsync(connection, cancellationToken).ConfigureAwait(false);
                // An unknown answer only logs a warning and the push continues. An explicit false
                // throws, and the outer catch turns it into a Failed result.
                switch (cyclicSubscriptionsSupported)
                {
                    case null:
                        logService.Warn("Unable to determine whether the server supports cyclic subscriptions. Proceeding with the update operation.");
                        break;
                    case false:
                        throw new SovdCyclicSubscriptionsNotSupportedException();
                    case true:
                        logService.Debug("The server supports cyclic subscriptions.");
                        break;
                }

                async Task TransferFileAsync(ISovdVehicleUpdatePushFile file, FileInfo fileInfo, string bulkDataType)
                {
                    // If cancellation was already requested, this returns without uploading or
                    // reporting Transferred.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    async Task<bool> UploadAndMonitorFileAsync()
                    {
                        var vehicleFileName = file.VehicleFileName ?? fileInfo.Name;
                        report(FilePushResultType.Transferring, vehicleFileName).LogResult();
                        await UploadStreamAsync(
                                connection,
                                file.Source,
                                vehicleFileName,
                                bulkDataType,
                                onChunkUploaded: bytesUploadedInChunk =>
                                {
                                    // Percent is capped at 100 and rounded before comparison, and
                                    // a zero total yields 0. For example, with
                                    // lastReportedProgress at 14, reaching 14.6% rounds to 15 and
                                    // reports. A later 15.2% also rounds to 15 and is skipped.
                                    uploadedBytes += bytesUploadedInChunk;
                                    var percent = totalBytes == 0
                                        ? 0.0
                                        : Math.Min(100.0, (double)uploadedBytes / totalBytes * 100.0);
                                    var percentToReport = Math.Round(percent);
                                    // Throttle progress events so each milepost is reported at most once.
                                    if (percentToReport > lastReportedProgress)
                                    {
                                        lastReportedProgress = (long)percentToReport;
                                        var progress = report(FilePushResultType.Transferring, vehicleFileName, percentToReport);
                                        progress.LogResult();
                                        progressChannel.Writer.TryWrite(progress);
                                    }
                                },
                                cancellationToken: cancellationToken)
                            .ConfigureAwait(false);

                        // The file counts as transferred only once server-side monitoring reports
                        // success; a failed monitor result is returned to the caller below.
                        var monitoringSucceeded = await HandleCyclicSubscriptionsAsync(connection, message =>
                        {
                            // Monitoring messages are forwarded with their own result type and
                            // percentage, separate from the byte-based upload progress.
                            var progress = report(message.ResultType, vehicleFileName, message.Percentage);
                            progress.LogResult();
                            progressChannel.Writer.TryWrite(progress);
                        }, cancellationToken).ConfigureAwait(false);

                        return monitoringSucceeded;
                    }

                    var monitoringSucceeded = await UploadAndMonitorFileAsync().ConfigureAwait(false);
                    if (!monitoringSucceeded)
                    {
                        // Throwing here aborts every remaining step. The outer catch then reports
                        // Failed, with this message appended.
                        throw new InvalidOperationException($"Server-side monitoring of '{file.VehicleFileName ?? fileInfo.Name}' failed.");
                    }

                    // Transferred is written to the channel but, unlike the other reports, it is
                    // not logged.
                    progressChannel.Writer.TryWrite(report(FilePushResultType.Transferred, file.VehicleFileName ?? fileInfo.Name));
                }

                // Artifacts are uploaded and installed before the vehicle package, which is
                // uploaded afterwards in every case.
                if (artifactFiles.Count > 0)
                {
                    // Transfer the software packages first.
                    foreach (var (file, fileInfo) in artifactFiles)
                    {
                        await TransferFileAsync(file, fileInfo, VehicleUpdateSoftwarePackagesCategory).ConfigureAwait(false);
                    }

                    // Now that the software packages have been transferred successfully, they need to be installed.
                    var installCommand = new SovdVehicleUpdateInstallCommand();
                    var installCommandJsonString = installCommand.ToJson(jsonSource, options);
                    // The install request is sent as a merge-patch JSON body, and a successful
                    // response must include a Location header.
                    var createResourceResult = await connection.CreateResourceAsync(VehicleUpdateResourceName, installCommandJsonString, "application/merge-patch+json")
                        .ConfigureAwait(false);
                    var vehicleFileName = vehiclePackage.file.VehicleFileName ?? vehiclePackage.fileInfo.Name;
                    if (createResourceResult.IsSuccess)
                    {
                        if (createResourceResult.Location == null)
                        {
                            throw new SovdLocationHeaderMissingException();
                        }

                        // The session ID is the last path segment of Location; for example,
                        // "/x/updates/abc/" yields "abc".
                        var sessionId = createResourceResult.Location.AbsolutePath.TrimEnd('/').Split('/').Last();
                        logService.Debug($"OTAT create execution session '{sessionId}'");

                        report(FilePushResultType.Installing, vehicleFileName);
                        var completed = false;
                        // At the loop head, cancellation ends polling quietly. Cancellation during
                        // a Task.Delay throws instead, and that exception reaches the outer catch.
                        while (cancellationToken.IsCancellationRequested == false && completed == false)
                        {
                            var statusResult = await GetVehicleUpdateOperationStatusAsync(connection, VehicleUpdateResourceName, sessionId, true).ConfigureAwait(false);
                            if (statusResult is { IsSuccess: false })
                            {
                                throw new SovdVehicleUpdateInstallFailedException(vehicleFileName);
                            }

                            // A missing body is treated as an empty object, which has no x-status,
                            // so the loop waits and polls again.
                            statusResult.Data ??= "{}";
                            JsonObject? dataNode;
                            try
                            {
                                // A JSON null body parses to null and is rejected below. An array
                                // makes AsObject throw, and that is wrapped here.
                                dataNode = JsonNode.Parse(statusResult.Data)?.AsObject();
                            }
                            catch (Exception e)
                            {
                                throw new SovdVehicleUpdateInstallFailedException($"Failed to parse SOVD status response '{vehicleFileName}'.", e);
                            }

                            if (dataNode == null)
                            {
                                throw new SovdVehicleUpdateInstallFailedException($"SOVD status response '{vehicleFileName}' is not a JSON object.");
                            }


                            // Polling repeats while x-status is absent, "inactive" or "running";
                            // "completed" finishes the loop and any other value throws.
                            if (dataNode.TryGetPropertyValue("x-status", out var propertyValue))
                            {
                                // GetValue<string> throws if x-status is not a JSON string. That
                                // exception is not wrapped, and it reaches the outer catch
                                // directly.
                                switch (propertyValue?.GetValue<string>())
                                {
                                    case "error" or "completed_with_errors":
                                        throw new SovdVehicleUpdateInstallFailedException($"A device unit process (DUP/VT) of '{vehicleFileName}' failed to install.");
                                    case "inactive" or "running":
                                        await Task.Delay(TimeSpan.FromSeconds(OtatInstallStatusPollIntervalSeconds), cancellationToken).ConfigureAwait(false);
                                        break;
                                    case "completed_usererror" or "awaitingEcuReset" or "pendingUserAction":
                                        throw new SovdVehicleUpdateInstallFailedException($"Unexpected x-status '{propertyValue}' in SOVD response '{vehicleFileName}'.");
                                    case "completed": // Final state indicating success
                                        completed = true;
                                        // Installed is logged but not written to the channel.
                                        // Setting completed ends the loop on its next check.
                                        report(FilePushResultType.Installed, vehicleFileName).LogResult();
                                        break;
                                    default:
                                        throw new SovdVehicleUpdateInstallFailedException($"Unknown x-status '{propertyValue}' in SOVD response '{vehicleFileName}'.");
                                }
                            }
                            else
                            {
                                await Task.Delay(TimeSpan.FromSeconds(OtatInstallStatusPollIntervalSeconds), cancellationToken).ConfigureAwait(false);
                            }
                        }
                    }
                    else
                    {
                        // The reason phrase is followed by the message, when present, after a
                        // separator; for example, "Bad Request" and "quota" give "Bad Request ╴
                        // quota".
                        var description = createResourceResult.ReasonPhrase! + (createResourceResult.Message == null ? string.Empty : $" ╴ {createResourceResult.Message}");
                        throw new SovdVehicleUpdateCreateSessionFailedException($"Failed to create OTAT install execution session '{vehicleFileName}' due to: {description}.");
                    }
                }

                await TransferFileAsync(vehiclePackage.file, vehiclePackage.fileInfo, VehicleUpdateVehiclePackageCategory).ConfigureAwait(false);

                var result = report(FilePushResultType.Completed, null);
                result.LogResult();
                progressChannel.Writer.TryWrite(result);
            }
            catch (Exception ex)
            {
                // The Failed result counts no files and no percentage. Its copy below, made with
                // the record's with expression, appends the exception text so the consumer sees
                // the cause.
                var error = report(FilePushResultType.Failed, null, null);
                error.LogResult();
                // Include the original failure in the report so the operation result can
                // display the root cause instead of only the generic per-phase text.
                var errorWithCause = error with { Message = ex is null ? error.Message : $"{error.Message} {ex.Message}" };
                progressChannel.Writer.TryWrite(errorWithCause);
            }
            finally
            {
                // Completing the writer is what makes ReadAllAsync below finish once the buffered
                // results have been read.
                progressChannel.Writer.Complete();
            }
        }, cancellationToken);

        // Results are yielded as soon as they are written. Cancelling the token makes ReadAllAsync
        // throw OperationCanceledException to the consumer.
        await foreach (var result in progressChannel.Reader.ReadAllAsync(cancellationToken).ConfigureAwait(false))
        {
            yield return result;
        }

        // Awaiting here ensures the background task has finished before the sequence ends. Because
        // the producer converts its own errors into a Failed result, only exceptions that escape
        // that handling surface here.
        await producerTask.ConfigureAwait(false);
    }
}
