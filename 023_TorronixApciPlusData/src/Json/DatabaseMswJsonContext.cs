using System.Text.Json.Serialization;


namespace Torronix.ApciPlus.Data.Json
{
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType))]
    [JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags))]
    [JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags))]
    [JsonSerializable(typeof(Torronix.ApciPlus.Architecture.Entities.AccessModeType))]
    [JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))]
    [JsonSerializable(typeof(Torronix.ApciPlus.Data.DatabaseMsw))]
    internal partial class DatabaseMswJsonContext : JsonSerializerContext
    {
    }
}
