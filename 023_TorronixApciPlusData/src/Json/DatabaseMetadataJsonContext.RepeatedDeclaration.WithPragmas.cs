using System.Text.Json.Serialization;
#pragma warning disable IL2026, IL3050, IL2111

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(Tea2Plus.Entities.PolicyFlags))]
    [JsonSerializable(typeof(Tea2Plus.Entities.PresentationFlags))]
    [JsonSerializable(typeof(Architecture.Entities.AccessModeType))]
    [JsonSerializable(typeof(Tea2Plus.Entities.ModuleType))]
    [JsonSerializable(typeof(System.DayOfWeek))]
    [JsonSerializable(typeof(System.DateTimeKind))]
    [JsonSerializable(typeof(DatabaseMetadata))]
    partial class DatabaseMetadataJsonContext : JsonSerializerContext
    {
    }
}
#pragma warning restore IL2026, IL3050, IL2111
