#nullable disable

using System;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
//Add all used enums
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(DayOfWeek))]
[JsonSerializable(typeof(DateTimeKind))]
//All models that needs "Generated json code"
[JsonSerializable(typeof(DatabaseMetadata))]
internal partial class DatabaseMetadataJsonContext : JsonSerializerContext
{
}
