using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities.Constants;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(ParameterAccessType))]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(MainSoftware))]
internal partial class MainSoftwareJsonContext : JsonSerializerContext;
