using System.Text.Json;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(DatabaseMsw))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(ParameterAccessType))]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
internal partial class DatabaseMswJsonContext : JsonSerializerContext
{
}
