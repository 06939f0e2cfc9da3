using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Tea2DatabaseCaption_Server))]
[JsonSerializable(typeof(List<Tea2DatabaseCaption_Server>))]
internal partial class Tea2DatabaseCaption_ServerJsonContext : JsonSerializerContext;
