/*
 * Shape of one structured log entry serialized with Newtonsoft.Json, where JsonProperty attributes
 * fix the key names: lowercase, and in places dotted or hyphenated. It carries level, message,
 * error, time, vehicle identity, application, operation, session, trace and user fields.
 */
using Newtonsoft.Json;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Infrastructure.Domain.Logging;

public class LogMetadata : ValueObjectBase<LogMetadata>
{
    [JsonProperty("level")]
    public string Level { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    /// <summary>
    /// The dot is part of one flat key named "details.trace", not a nested object.
    /// </summary>
    [JsonProperty("details.trace")]
    public string DetailsTrace { get; set; }

    /// <summary>
    /// Typed as object, so the serializer writes whatever runtime shape is assigned.
    /// </summary>
    [JsonProperty("error")]
    public object Error { get; set; }

    [JsonProperty("timestamp")]
    public DateTime Timestamp { get; set; }

    [JsonProperty("chassisseries")]
    public string ChassisSeries { get; set; }

    [JsonProperty("chassisnumber")]
    public int? ChassisNumber { get; set; }

    [JsonProperty("vin")]
    public string Vin { get; set; }

    [JsonProperty("app")]
    public string App { get; set; }

    [JsonProperty("operation")]
    public string Operation { get; set; }

    [JsonProperty("x-dordera-session-id")]
    public string SessionId { get; set; }

    [JsonProperty("traceparent")]
    public string Traceparent { get; set; }

    [JsonProperty("userid")]
    public string UserId { get; set; }

    [JsonProperty("applicationid")]
    public string ApplicationId { get; set; }

    [JsonProperty("prodcom.version")]
    public string ProdComVersion { get; set; }

    /// <summary>
    /// Has no JsonProperty name, so its key follows the serializer's own naming.
    /// </summary>
    public Header Header { get; set; }
}
