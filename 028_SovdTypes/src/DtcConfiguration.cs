/*
 * Request and response shapes, bound to snake_case JSON names, for creating, reading and updating
 * a DLT trigger. A request names the observed resource, a condition type and a lifetime, and the
 * response echoes these along with id, protocol, status and expiry.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Sovd.Types;

public class DltTriggerRequest
{
    [JsonProperty("resource")]
    public string Resource { get; set; } = default!;

    [JsonProperty("trigger_condition")]
    public DltTriggerCondition TriggerCondition { get; set; } = default!;

    /// <summary>
    /// default! on an int is just zero, so an omitted lifetime deserializes as 0.
    /// </summary>
    [JsonProperty("lifetime")]
    public int Lifetime { get; set; } = default!;
}

public class DltTriggerCondition
{
    [JsonProperty("condition_type")]
    public string ConditionType { get; set; } = default!;
}

public class DltTriggerResponse
{
    [JsonProperty("id")]
    public string Id { get; set; } = default!;

    [JsonProperty("event_source")]
    public string EventSource { get; set; } = default!;

    [JsonProperty("observed_resource")]
    public string ObservedResource { get; set; } = default!;

    [JsonProperty("lifetime")]
    public int Lifetime { get; set; } = default!;

    [JsonProperty("protocol")]
    public string Protocol { get; set; } = default!;

    [JsonProperty("status")]
    public string Status { get; set; } = default!;

    /// <summary>
    /// Kept as a plain string, and no date parsing happens here.
    /// </summary>
    [JsonProperty("expires")]
    public string Expires { get; set; } = default!;

    [JsonProperty("trigger_condition")]
    public DltTriggerCondition TriggerCondition { get; set; } = default!;
}

/// <summary>
/// An update body carries only the lifetime.
/// </summary>
public class DltTriggerUpdateRequest
{
    [JsonProperty("lifetime")]
    public int Lifetime { get; set; } = default!;
}
