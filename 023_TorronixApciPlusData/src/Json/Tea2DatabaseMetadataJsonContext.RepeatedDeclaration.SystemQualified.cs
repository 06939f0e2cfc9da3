using System;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(System.DayOfWeek))]
[JsonSerializable(typeof(DateTimeKind))]
[JsonSerializable(typeof(Tea2DatabaseMetadata))]
internal partial class Tea2DatabaseMetadataJsonContext : JsonSerializerContext;
