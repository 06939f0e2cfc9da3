using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sovd.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Sovd.Types;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
public class GetExecutionStatusResponse
{
    private IDictionary<string, object>? _additionalProperties;

    [JsonProperty("status", Required = Required.Always)]
    [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public ExecutionStatus Status { get; set; }

    [JsonProperty("capability", Required = Required.Always)]
    [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public Capability Capability { get; set; }

    [JsonProperty("progress", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? Progress { get; set; }

    [JsonProperty("parameters", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public object? Parameters { get; set; }

    [JsonIgnore]
    public AsyncExecutionResult? AsyncParameters {
        get
        {
            if (Parameters is AsyncExecutionResult asyncParameters)
            {
                return asyncParameters;
            }

            if (Parameters is Newtonsoft.Json.Linq.JObject jobjectParameters)
            {
                var newValue = jobjectParameters.ToObject<AsyncExecutionResult>() ?? new AsyncExecutionResult();
                Parameters = newValue;
                return newValue;
            }
            return new AsyncExecutionResult();
        }
        set => Parameters = value;
    }

    [JsonProperty("errors", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<DataError>? Errors { get; set; }

    [JsonProperty("schema", Required = Required.AllowNull, NullValueHandling = NullValueHandling.Ignore)]
    public JsonSchemaObject? Schema { get; set; }

    [JsonExtensionData]
    public IDictionary<string, object> AdditionalProperties
    {
        get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
        set { _additionalProperties = value; }
    }
}
