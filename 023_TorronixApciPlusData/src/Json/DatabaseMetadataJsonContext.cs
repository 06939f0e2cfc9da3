using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

/// <summary>
/// Serialization context for database metadata
/// <para>https://learn.microsoft.com/en-us/dotnet/standard/serialization/system-text-json/source-generation</para>
/// </summary>
[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(DayOfWeek))]
[JsonSerializable(typeof(DateTimeKind))]
[JsonSerializable(typeof(DatabaseMetadata))]
internal partial class DatabaseMetadataJsonContext : JsonSerializerContext;
