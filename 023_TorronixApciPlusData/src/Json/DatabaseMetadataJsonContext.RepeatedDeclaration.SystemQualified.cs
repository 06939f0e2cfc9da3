using System.Text.Json.Serialization;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(System.DayOfWeek))]
[JsonSerializable(typeof(System.DateTimeKind))]
[JsonSerializable(typeof(DatabaseMetadata))]
internal partial class DatabaseMetadataJsonContext
    : JsonSerializerContext
{ }
