using System;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

// --- Options ---
// Jobb enum-hantering (serialiserar strängar istället för siffror)
[JsonSourceGenerationOptions(UseStringEnumConverter = true)]

// --- Targets ---
[JsonSerializable(typeof(Tea2DatabaseMetadata))]
[JsonSerializable(typeof(DateTimeKind))]
[JsonSerializable(typeof(DayOfWeek))]
internal partial class Tea2DatabaseMetadataJsonContext : JsonSerializerContext
{
}
