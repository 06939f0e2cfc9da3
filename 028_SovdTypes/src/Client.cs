/*
 * Data shapes for cyclic subscriptions: the event payload, which carries a named SovdData value
 * with optional errors, and the response returned when a subscription is created.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sovd.Types.Converters;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Sovd.Types;

public class CyclicSubscriptionEventPayload
{
    public string Id { get; set; } = default!;

    public string Name { get; set; } = default!;

    public SovdData Data { get; set; } = default!;

    public IReadOnlyList<DataError>? Errors { get; set; }
}

public class CyclicSubscriptionResponse
{
    public string Id { get; set; } = default!;

    /// <summary>
    /// Bound to event_source, while Id has no attribute and keeps its property name.
    /// </summary>
    [JsonProperty("event_source")]
    public string EventSource { get; set; } = default!;
}
