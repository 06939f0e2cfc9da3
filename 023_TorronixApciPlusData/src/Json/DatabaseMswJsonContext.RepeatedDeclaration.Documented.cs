using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Converters;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json
{
    /// <summary>Source-generated JSON contexts for zero-reflection serialization/deserialization.</summary>
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(ParameterAccessType))]
    [JsonSerializable(typeof(PolicyFlags))]
    [JsonSerializable(typeof(PresentationFlags))]
    [JsonSerializable(typeof(AccessModeType))]
    [JsonSerializable(typeof(ModuleType))]
    [JsonSerializable(typeof(DatabaseMsw))]
    internal partial class DatabaseMswJsonContext : JsonSerializerContext
    {
    }
}
