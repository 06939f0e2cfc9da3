using System;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(DayOfWeek))]
[JsonSerializable(typeof(DateTimeKind))]
[JsonSerializable(typeof(DatabaseMetadata))]
[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
internal partial class DatabaseMetadataJsonContext : JsonSerializerContext;
