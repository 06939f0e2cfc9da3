using System.Text.Json.Serialization;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSerializable(typeof(global::Torronix.ApciPlus.Data.Json.PartNumber))]
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))]
    internal partial class PartNumberJsonContext : JsonSerializerContext
    {
    }
}
