using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.Json {
    [JsonSerializableAttribute(typeof(Dictionary<string, string>))]
    internal partial class StringDictionaryMetadataJsonContext : JsonSerializerContext {
    }
}
