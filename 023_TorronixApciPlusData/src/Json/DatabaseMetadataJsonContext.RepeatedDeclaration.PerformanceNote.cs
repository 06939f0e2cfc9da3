using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;
namespace Torronix.ApciPlus.Data.Json
{
	[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
	[JsonSerializable(typeof(PolicyFlags))]
	[JsonSerializable(typeof(PresentationFlags))]
	[JsonSerializable(typeof(AccessModeType))]
	[JsonSerializable(typeof(ModuleType))]
	[JsonSerializable(typeof(DayOfWeek))]
	[JsonSerializable(typeof(DateTimeKind))]
	[JsonSerializable(typeof(DatabaseMetadata))] // Boosts performance when deserializing the Metadata record (it's much more expensive without this line).
	internal partial class DatabaseMetadataJsonContext : JsonSerializerContext
	{
	}
}
