// The open server-sent event stream of a SOVD data resource, read by SovdService's parameter monitoring.
using System.Net.ServerSentEvents;

namespace ElvaRo.Infrastructure.Domain.Sovd;

/// <summary>
/// The events of a data resource's event source, each event's data as text.
/// </summary>
internal sealed class DataResourceResponse
{
    public required IAsyncEnumerable<SseItem<string>> ResponseStream { get; init; }
}
