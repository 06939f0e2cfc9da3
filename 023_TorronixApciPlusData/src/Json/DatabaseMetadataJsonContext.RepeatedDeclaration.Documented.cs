using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json
{
    /// <summary>
    /// Source-generated JSON serialization context for DatabaseMetadata.
    /// </summary>
    [JsonSerializable(typeof(DatabaseMetadata))]
    [JsonSourceGenerationOptions(
        UseStringEnumConverter = true
    )]
    [JsonSerializable(typeof(PolicyFlags))]
    [JsonSerializable(typeof(PresentationFlags))]
    [JsonSerializable(typeof(AccessModeType))]
    [JsonSerializable(typeof(ModuleType))]
    [JsonSerializable(typeof(DayOfWeek))]
    [JsonSerializable(typeof(DateTimeKind))]
    internal partial class DatabaseMetadataJsonContext : JsonSerializerContext
    {
    }
}
