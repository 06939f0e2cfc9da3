using System.Text.Json.Serialization;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(ParameterAccessType))]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(DatabaseMsw))]
internal partial class DatabaseMswJsonContext : JsonSerializerContext
{
}
