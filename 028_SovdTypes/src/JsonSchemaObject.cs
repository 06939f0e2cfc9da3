using Newtonsoft.Json;
using System.Collections.Generic;

namespace Sovd.Types;

/// <summary>
/// A JSON schema as the server sends it; its members are kept as they come.
/// </summary>
public class JsonSchemaObject
{
    private IDictionary<string, object>? _additionalProperties;

    [JsonExtensionData]
    public IDictionary<string, object> AdditionalProperties
    {
        get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
        set { _additionalProperties = value; }
    }
}
