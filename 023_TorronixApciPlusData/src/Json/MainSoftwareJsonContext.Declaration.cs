using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data.Json;

[JsonSerializable(typeof(MainSoftware))]
[JsonSerializable(typeof(ParameterAccessType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
internal partial class MainSoftwareJsonContext : JsonSerializerContext
{ }
