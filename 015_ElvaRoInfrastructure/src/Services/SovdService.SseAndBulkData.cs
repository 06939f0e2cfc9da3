/*
 * Streams server-sent events from a SOVD connection and lists bulk-data items for vehicle reports
 * and vehicle updates. The SSE enumerator sends a GET that returns once headers arrive and can
 * reject a non-success status. It then decodes the body as UTF-8 events and yields each one the
 * caller's parser turns into a non-null item. The response and stream are disposed when
 * enumeration ends. The two listing methods fetch JSON and deserialize it into response types,
 * returning an empty array when nothing parses.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Net.ServerSentEvents;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types;
using Sovd.Types.Interfaces;
using Exception = System.Exception;

// ReSharper disable AccessToStaticMemberViaDerivedType
// ReSharper disable UnusedMember.Global
// ReSharper disable ConvertToPrimaryConstructor
// ReSharper disable InvertIf

#pragma warning disable

// ReSharper disable once CheckNamespace
namespace ElvaRo.Infrastructure.Services;

internal partial class SovdService : ISovdService
{
    private async IAsyncEnumerable<T> EnumerateSseAsync<T>(
        ISovdConnection connection,
        string eventSourceUrl,
        Func<string, T> parseEvent,
        byte? retries,
        TimeSpan? timeout,
        bool validateResponse,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
        where T : class
    {
        this.logService.Debug($"Opening SSE stream: GET {eventSourceUrl}");
        // Reading headers only lets events be consumed while the body is still open. A null
        // timeout becomes TimeSpan.MaxValue, so an unbounded stream has no finite limit by
        // default.
        HttpResponseMessage response = await this.sovdHttpService.GetAsync(
                connection,
                eventSourceUrl,
                retries,
                timeout ?? TimeSpan.MaxValue,
                HttpCompletionOption.ResponseHeadersRead)
            .ConfigureAwait(false);

        using (response)
        {
            // With validateResponse false, a failed response is still parsed as an event stream.
            if (validateResponse && !response.IsSuccessStatusCode)
            {
                var errBody = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                // Prefers the SOVD error text found in the body, falling back to a message with
                // the status code.
                var message = this.ExtractSovdError(errBody) ?? $"Failed to open SSE stream. Status: {response.StatusCode}";
                this.logService.Error(message + ", Response: " + (errBody ?? string.Empty));
                throw new HttpCommunicationException("GET", eventSourceUrl,
                    new HttpRequestException(message));
            }

            var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
            using (stream)
            {
                // Only each event's data is kept, decoded as UTF-8 text; the event type is passed
                // in but ignored.
                var parser = SseParser.Create(
                    stream,
                    static (_, bytes) => Encoding.UTF8.GetString(bytes));

                await using var enumerator = parser.EnumerateAsync(cancellationToken).ConfigureAwait(false).GetAsyncEnumerator();

                while (await enumerator.MoveNextAsync())
                {
                    var e = enumerator.Current;
                    // Checked after each event arrives, so a cancelled enumeration stops before
                    // parsing the next event even if the parser had already produced it.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // A null result from parseEvent skips the event, so callers can drop events
                    // they don't map.
                    var item = parseEvent(e.Data);
                    if (item is null)
                    {
                        continue;
                    }

                    yield return item;
                }
            }
        }
    }

    private async Task<IReadOnlyList<BulkDataDescriptor>> GetVehicleReportBulkDataItemsAsync(ISovdConnection connection)
    {
        // The category is escaped so it stays a single path segment. The absolute URL is only
        // logged; the request uses the relative one.
        var relativeBulkDataUrl = $"apps/vehicle-update/bulk-data/{Uri.EscapeDataString(VehicleUpdateVehicleReportsCategory)}";
        var absoluteBulkDataUrl = BuildAbsoluteUrl(connection, relativeBulkDataUrl);
        this.logService.Debug($"Listing vehicle report bulk-data: GET {absoluteBulkDataUrl}");

        var response = await this.sovdHttpService.GetAsync(connection, relativeBulkDataUrl).ConfigureAwait(false);
        // The body is read before the status check so an error response can be inspected for a
        // SOVD error.
        var body = await response.ReadAsGzipStringAsync().ConfigureAwait(false);

        if (!response.IsSuccessStatusCode)
        {
            var errorException = this.ExtractSovdException(body);
            var message = errorException?.Message ?? $"Failed to list vehicle report bulk-data. Status: {response.StatusCode}";
            this.logService.Error($"{message}, Response: {body ?? string.Empty}");
            // Rethrows the exception parsed from the error body if there is one, otherwise a
            // report-generation failure.
            throw errorException ?? new SovdVehicleReportGenerationFailedException(message);
        }

        var parsed = this.serializer.DeserializeFromJson<Response3>(body);
        // A missing body or Items list yields an empty array instead of null.
        return parsed?.Items?.ToArray() ?? [];
    }

    public async Task<IReadOnlyCollection<Items>> GetVehicleUpdateBulkDataItemsAsync(ISovdConnection connection)
    {
        // Fetching and error handling here are left to GetSovdContentAsync rather than done inline
        // as in the report listing.
        var json = await this.GetSovdContentAsync(connection, VehicleUpdateBulkDataEndpoint).ConfigureAwait(false);

        var parsed = this.serializer.DeserializeFromJson<Response2>(json);
        return parsed?.Items?.ToArray() ?? [];
    }
}
